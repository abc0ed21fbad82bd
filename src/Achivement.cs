/*
 * Abstract achievement backend: subclasses supply the state check, the raw unlock and lock, and
 * the bit string. TryUnlock and TryLock skip calls that would not change state.
 */
using UnityEngine;

public abstract class Achivement
{
    protected abstract bool IsUnlocked(int index);
    protected abstract void Unlock(int index);
    protected abstract void Lock(int index);
    public abstract void Init();
    public virtual void TryUnlock(int index)
    {
        if (IsUnlocked(index))
            return;
        Unlock(index);
    }
    public virtual void TryLock(int index)
    {
        if (!IsUnlocked(index))
            return;
        Lock(index);
    }
    public abstract string GetAchivmentsBits();
}
