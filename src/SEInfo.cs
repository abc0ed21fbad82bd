using UnityEngine;

/// <summary>
/// Settings for one sound effect. With range and atten both 0 it plays as 2D.
/// </summary>
public class SEInfo
{
    /// <summary>볼륨. Max 255</summary>
    public int volume = 255;
    public AudioClip clip;
    /// <summary>타겟을 따라다니는가?</summary>
    public bool isFollowingTarget = false;
    /// <summary>3D 사운드 사용하기</summary>
    public bool isEnabledRange = false;
    /// <summary>모든 거리에서 들리는 구간</summary>
    public float range = 0f;
    /// <summary>볼륨이 감소하는 구간</summary>
    public float atten = 0f;
}
