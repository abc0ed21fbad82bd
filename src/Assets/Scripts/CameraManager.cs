/*
 * Moves this object and configures the attached cameras so that the view follows a target. Stage
 * setup passes camera areas to SetCameraArea, which selects the first area's preset and pushes its
 * clip and field-of-view values to every camera; SetPlayer or ChangeTarget supplies the target. On
 * each physics step, once both exist, Move eases the followed point toward the target inside areas
 * and switches presets when the target lies in an area. It then adds any shake queued by
 * ShakeCamera and applies the preset offset. cameraPos and savedCameraPos carry the followed point
 * from one step to the next.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// While true, Move returns before any homing, preset switching or shaking, so the camera stays
	/// where it is.
	/// </summary>
	public bool IsLocking
    {
        get;
        set;
    }

	[SerializeField]
	private Camera[] cameras;

	public Camera[] Cameras
    {
        get { return cameras; }
    }

    /// <summary>
    /// カメラのプリセット（カメラの位置や画角に相当する値を吸収したもの）
    /// </summary>
	[SerializeField]
	private CameraPresets cameraPresets;

    /// <summary>
    /// ステージデータベースから取得したカメラエリアの情報を保持する。
    /// </summary>
	private CameraArea[] cameraAreas;

    /// <summary>
    /// 現在のプリセットインデックス
    /// </summary>
	private int currentPresetIndex;

    /// <summary>
    /// 現在処理対象のカメラ
    /// </summary>
    private Camera activeCamera;

    /// <summary>
    /// プレイヤの位置情報
    /// </summary>
	private Transform playerTransform;

    /// <summary>
    /// カメラの注視対象
    /// </summary>
    private Transform targetTransform;

	/// <summary>
	/// 画面振動の威力
	/// </summary>
	private float shakePower;

    /// <summary>
    /// Lower bound of the shake range. It starts equal to shakePower and drops by 1 on each shaking
    /// step while still above zero, so the offsets widen from the full amplitude toward smaller
    /// values.
    /// </summary>
    private float minShakePower;

	/// <summary>
	/// 画面振動の時間
	/// </summary>
	private int shakeCount;

	/// <summary>
	/// カメラの位置
	/// </summary>
	private Vector3 cameraPos;

	/// <summary>
	/// 保管したカメラの位置
	/// </summary>
    private Vector3 savedCameraPos;

	/// <summary>
	/// Orthographic transparency sorting orders transparent objects by distance along the camera's
	/// view direction instead of by distance from the camera position.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			cameras[i].transparencySortMode = TransparencySortMode.Orthographic;
		}
	}

	/// <summary>
	/// Nothing moves until both a target and camera areas have been given.
	/// </summary>
	private void FixedUpdate()
	{
		if (targetTransform == null)
		{
			return;
		}
		if (cameraAreas == null)
		{
			return;
		}
		Move(targetTransform.transform.position);
	}

	/// <summary>
	/// プレイヤを設定する
	/// </summary>
	/// <param name="player">Player.</param>
	public void SetPlayer(Player player)
	{
		// The player becomes both the remembered default target and the current target, so
		// ResetTarget can return to it after ChangeTarget.
		playerTransform = player.transform;
		targetTransform = playerTransform;
	}

    /// <summary>
    /// カメラの注視対象を変更する
    /// </summary>
	public void ChangeTarget(Transform targetTransform)
	{
		this.targetTransform = targetTransform;
	}

    /// <summary>
    /// カメラの注視対象をプレイヤに設定する
    /// </summary>
	public void ResetTarget()
	{
		targetTransform = playerTransform;
	}

    /// <summary>
    /// カメラエリアを設定する
    /// </summary>
	public void SetCameraArea(CameraArea[] cameraAreas)
	{
		this.cameraAreas = cameraAreas;
		// The array must hold at least one area. The first area's preset becomes current, and
		// passing -1 makes SetPreset apply it even when the index is unchanged.
		currentPresetIndex = this.cameraAreas[0].presetIndex;
		SetPreset(-1);
	}

    /// <summary>
    /// プリセットを設定する
    /// </summary>
	public void SetPreset(int index)
	{
		// -1 skips the equality check and re-applies the current preset to every camera. Any other
		// index equal to the current one returns without touching the cameras.
		if (index != -1)
		{
			if (currentPresetIndex == index)
			{
				return;
			}
			currentPresetIndex = index;
		}
		for (int i = 0; i < cameras.Length; i++)
		{
			cameras[i].nearClipPlane = cameraPresets[currentPresetIndex].nearClip;
			cameras[i].nearClipPlane = 0.01f;
			cameras[i].farClipPlane = cameraPresets[currentPresetIndex].farClip;
			cameras[i].fieldOfView = cameraPresets[currentPresetIndex].fov;
		}
	}

	/// <summary>
	/// カメラの振動
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="count">Count.</param>
    public void ShakeCamera(float power, int count)
	{
		// Half the requested power is used as both bounds. For example, power 6 gives offsets of
		// exactly 3 on the first step, then between 2 and 3, then between 1 and 3, for count
		// steps.
		shakePower = power / 2;
		minShakePower = shakePower;
		shakeCount = count;
	}

	/// <summary>
	/// カメラの位置を設定する
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetPos(Vector3 pos)
	{
		// Both the followed point and the saved point start here, so later homing eases from this
		// spot. Only x and y come from pos; z is the preset's offset alone.
		cameraPos = pos;
		savedCameraPos = pos;
        float x = cameraPos.x + cameraPresets[currentPresetIndex].offset.x;
        float y = cameraPos.y + cameraPresets[currentPresetIndex].offset.y;
        float z = cameraPresets[currentPresetIndex].offset.z;
        transform.position = new Vector3(x, y, z);
	}

    /// <summary>
    /// general camera position
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPos()
    {
        return transform.position;
    }

	/// <summary>
	/// カメラの座標を移動
	/// </summary>
	/// <param name="playerPos">Player position.</param>
    public void Move(Vector3 playerPos)
	{
		// A non-homing preset also suppresses shaking, because the method returns before that
		// step.
		if (!cameraPresets[currentPresetIndex].isHoming || IsLocking)
		{
			return;
		}
        bool isInAreaX, isInAreaY;
		// For each area and each axis: inside the area, the point moves a homingSpeed fraction of
		// the gap, so homingSpeed 0.1 takes x from 0 toward player x 10 by 1. The player
		// coordinate is also saved. Outside, it eases toward the last saved coordinate at half
		// that rate. When both axes are inside, that area's preset is applied, so the last
		// matching area wins.
		for (int i = 0; i < cameraAreas.Length; i++)
		{
			if (cameraAreas[i].startPos.x <= playerPos.x && playerPos.x <= cameraAreas[i].endPos.x)
			{
				isInAreaX = true;
				cameraPos.x += (playerPos.x - cameraPos.x) * cameraPresets[currentPresetIndex].homingSpeed;
				savedCameraPos.x = playerPos.x;
			}
			else
			{
				isInAreaX = false;
				cameraPos.x += (savedCameraPos.x - cameraPos.x) * cameraPresets[currentPresetIndex].homingSpeed / 2f;
			}
			if (cameraAreas[i].startPos.y <= playerPos.y && playerPos.y <= cameraAreas[i].endPos.y)
			{
				isInAreaY = true;
				cameraPos.y += (playerPos.y - cameraPos.y) * cameraPresets[currentPresetIndex].homingSpeed;
				savedCameraPos.y = playerPos.y;
			}
			else
			{
				isInAreaY = false;
				cameraPos.y += (savedCameraPos.y - cameraPos.y) * cameraPresets[currentPresetIndex].homingSpeed / 2f;
			}
			if (isInAreaX && isInAreaY)
			{
				SetPreset(cameraAreas[i].presetIndex);
			}
		}
		if (shakeCount > 0)
		{
			// One of four diagonal directions is picked at random, and each axis moves by an
			// amount between the two bounds.
			switch (Random.Range(0, 4))
			{
            case 0:
				cameraPos.x += Random.Range(minShakePower, shakePower);
				cameraPos.y += Random.Range(minShakePower, shakePower);
				break;
            case 1:
				cameraPos.x += Random.Range(minShakePower, shakePower);
				cameraPos.y -= Random.Range(minShakePower, shakePower);
				break;
            case 2:
				cameraPos.x -= Random.Range(minShakePower, shakePower);
				cameraPos.y += Random.Range(minShakePower, shakePower);
				break;
            case 3:
				cameraPos.x -= Random.Range(minShakePower, shakePower);
				cameraPos.y -= Random.Range(minShakePower, shakePower);
				break;
			}

			if (minShakePower > 0f)
			{
				minShakePower -= 1f;
			}

			shakeCount--;
		}
		
        // The offset is added after homing and shaking, so it never enters the followed point
        // itself.
        float x = cameraPos.x + cameraPresets[currentPresetIndex].offset.x;
        float y = cameraPos.y + cameraPresets[currentPresetIndex].offset.y;
		cameraPos.z = cameraPresets[currentPresetIndex].offset.z;
        transform.position = new Vector3(x, y, cameraPos.z);
	}
}
