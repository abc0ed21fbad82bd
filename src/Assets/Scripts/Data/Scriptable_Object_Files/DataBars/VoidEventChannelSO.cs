/*
 * Asset event with no arguments: RiseEvent calls every OnEventRised listener, or nothing when none
 * are subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/Void")]
public class VoidEventChannelSO : ScriptableObject
{
    public event UnityAction OnEventRised;

    public void RiseEvent()
    {
        OnEventRised?.Invoke();
    }
}
