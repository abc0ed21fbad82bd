/*
 * Broadcasts a bool to subscribers through an event; raising it with no subscribers does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/Bool")]
public class BoolEventChannelSO : ScriptableObject
{
    public event UnityAction<bool> OnEventRised;

    public void RiseEvent(bool value)
    {
        OnEventRised?.Invoke(value);
    }
}
