/*
 * Asset event channel: Load and Play pass their calls on to OnLoad and OnPlay subscribers, and do
 * nothing when there are none.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/Scenario")]
public class ScenarioEventChannelSO : ScriptableObject
{
    public event UnityAction<int, bool> OnLoad;
    public event UnityAction OnPlay;

    public void Load(int scenarioId, bool isReplay)
    {
        OnLoad?.Invoke(scenarioId, isReplay);
    }

    public void Play()
    {
        OnPlay?.Invoke();
    }
}
