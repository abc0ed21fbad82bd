/*
 * Routes in-game HUD requests from game code to subscribed UI listeners: each method raises its
 * matching event, and raising with no subscribers does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Scriptable Objects/GameEvents/InGameInterfaceEvent")]
public class InGameInterfaceEventChannelSO : ScriptableObject
{
    public event UnityAction<bool> OnSetActivate;
    public event UnityAction<bool> OnSetBossInterfaceActiave;
    public event UnityAction<int> OnSetBossPortrait;
    public event UnityAction<KoumajouObject> OnSetBossObject;
    public event UnityAction<InGameInterface.Type, int> OnChangeInterface;
    public event UnityAction<InGameInterface.Type, int> OnChangeInterfaceNoAnimation;

    public void SetActivate(bool isActivate)
        => OnSetActivate?.Invoke(isActivate);

    public void SetBossPortrait(int bossID)
        => OnSetBossPortrait?.Invoke(bossID);

    public void SetBossInterface(bool isActivated)
        => OnSetBossInterfaceActiave?.Invoke(isActivated);

    public void SetBossObject(KoumajouObject bossObject)
        => OnSetBossObject?.Invoke(bossObject);

    /// <summary>
    /// UpdateUI and UpdateUIWithNoAnimation carry the same type-and-value pair and differ only in
    /// which event they raise, so a listener can handle the animated and non-animated cases
    /// separately.
    /// </summary>
    public void UpdateUI(InGameInterface.Type type, int value)
        => OnChangeInterface?.Invoke(type, value);

    public void UpdateUIWithNoAnimation(InGameInterface.Type type, int value)
        => OnChangeInterfaceNoAnimation?.Invoke(type, value);
}
