/*
 * Passes a JumpPoint to the assigned listener delegate; raising with none assigned does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/Jump Point")]
public class JumpPointEventChannelSO : ScriptableObject
{
    public UnityAction<JumpPoint> OnEventRised;

    public void RiseEvent(JumpPoint value)
    {
        OnEventRised?.Invoke(value);
    }
}
