/*
 * Counts physics steps while IsEnabled is true; InitializeFrameCount zeroes the count and turns
 * counting on.
 */
using UnityEngine;

public class FPSManager : Singleton<FPSManager>
{
	public bool IsEnabled
    {
        get;
        set;
    }

	public int FrameCount
    {
        get;
        private set;
    }

    private void FixedUpdate()
	{
		if (IsEnabled)
		{
			FrameCount++;
		}
	}

	public void InitializeFrameCount()
	{
		IsEnabled = true;
		FrameCount = 0;
	}
}
