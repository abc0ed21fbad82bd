/*
 * Music-room button: PlayBGM starts the configured track by id through AudioManager, and StopBGM
 * stops playback.
 */
using UnityEngine;

/// <summary>ミュージックルームの曲ボタン。PlayBGM はボタンの onClick につなぐ</summary>
public class BGMButton : MonoBehaviour
{
	[SerializeField] private int bgmID;

	public void PlayBGM()
	{
		AudioManager.Instance.PlayBGM(bgmID);
	}

	public void StopBGM()
	{
		AudioManager.Instance.StopBgm();
	}
}
