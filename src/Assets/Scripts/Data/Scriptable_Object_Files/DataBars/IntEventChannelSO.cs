/*
 * Passes an int to the delegate in OnEventRised; with none assigned, raising does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/Int")]
public class IntEventChannelSO : ScriptableObject
{
    public UnityAction<int> OnEventRised;

    public void RiseEvent(int value)
    {
        OnEventRised?.Invoke(value);
    }
}
