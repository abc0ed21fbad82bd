/*
 * Builds and replaces maps. SetStage finds a MapData by name and places the player and camera,
 * using either the JumpPoint's values or the map's defaults. InitializeStage then destroys the
 * previous map and spawns the new one through MapMaker. It also applies the map's light,
 * background, fog, boss interface, BGM and block objects. When MapMaker reports a boss spawn, the
 * boss interface is shown, the per-fight player flags are reset, and achievement checks are
 * attached to the boss's death.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MapMaker))]
public class StageManager : MonoBehaviour
{
    [Header("Map")]
    [SerializeField] private MapData[] mapData;
    [SerializeField] private Vector2[] offsetChange;

    [Header("Refs In Scene")]
    [SerializeField] private Canvas backgroundCanvas;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Light directionalLight;
    [SerializeField] private ConfigData optionData;

    [Header("Events")]
    [SerializeField] private ScenarioEventChannelSO scenarioEventChannelSO;
    [SerializeField] private JumpPointEventChannelSO jumpMapEventChannelForMapJumper;
    [SerializeField] private InGameInterfaceEventChannelSO interfaceEventChannel;

    public CameraManager m_Camera;
    public bool m_isPlayingMovie;
    private Player player;
    private MapMaker mapMaker;
    public GameObject CurrentMapInstance { get; private set; }
    public Transform m_MapRoot;
    public GameObject[] m_Block;
    private bool isBossMap;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        mapMaker = GetComponent<MapMaker>();
        // Awake runs before OnEnable, so mapMaker is assigned before OnEnable subscribes to its
        // boss event.
        mapMaker.SetEventChannels(jumpMapEventChannelForMapJumper);
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled manager gets no boss callbacks.
        mapMaker.OnSpawnedBoss += ActiveBossInterfaceUpdate;
    }

    private void OnDisable()
    {
        mapMaker.OnSpawnedBoss -= ActiveBossInterfaceUpdate;
    }

    /// <summary>
    /// 보스 스폰 시 연결해줄 메소드
    /// </summary>
    private void ActiveBossInterfaceUpdate(KoumajouObject boss)
    {
        // The boss is registered with the interface before its death handler is attached.
        interfaceEventChannel.SetBossObject(boss);
        interfaceEventChannel.SetBossInterface(true);
        // The handler reads the player flags when the boss dies, so they cover the fight since
        // this spawn.
        boss.OnDead += () =>
        {
            if (player.IsOnlyUseJumpAttack)
                Singleton<ObjectManager>.Instance.achievement.SetData(37);

            if (player.IsOnlyUseKnife)
                Singleton<ObjectManager>.Instance.achievement.SetData(27);

            Debug.Log("부품 파괴: " + Singleton<ObjectManager>.Instance.ClearParts);
            // Five or more destroyed parts awards achievement 36 and resets the counter to start
            // over.
            if (Singleton<ObjectManager>.Instance.ClearParts >= 5)
            {
                Singleton<ObjectManager>.Instance.achievement.SetData(36);
                Singleton<ObjectManager>.Instance.ClearParts = 0;
            }

            // 무적 설정
            player.IsInvincibility = true;
        };

        // This check runs at spawn, so achievement 38 uses the flag as it stands when the boss
        // appears.
        if (player.IsNoAttacked)
        {
            Singleton<ObjectManager>.Instance.achievement.SetData(38);
        }

        // Both flags start each boss fight as true; the death handler above reads them.
        player.IsOnlyUseKnife = true;
        player.IsOnlyUseJumpAttack = true;

        // Invincibility is cleared at spawn and set again by the death handler.
        player.IsInvincibility = false;
    }

    public void SetStage(JumpPoint jumpPoint)
    {
        // An unknown name logs an error and yields null.
        var targetStage = GetMapData(jumpPoint.mapName);

        // 초기화 전 필요 설정(플레이어 초기 위치/방향, 카메라 초기 설정)
        if (!jumpPoint.IsMapNameTheOnlyUseful)
        {
            // Player and camera are placed before InitializeStage spawns the map.
            SetPlayerPositionAndFacing(jumpPoint.pos, jumpPoint.playerFacing);
            SetCameraPosition(jumpPoint.cameraPos);
            SetCameraAreaPresets(targetStage.cameraAreaData);
        }

        // 초기화 전 필요 설정(플레이어 초기 위치/방향, 카메라 초기 설정)
        else // MapName으로 유일하게 매칭되는 상황이라면(JumpPoint에 있는 정보를 사용하지 않는다)
        {
            SetPlayerPositionAndFacing(targetStage.initialPlayerPos, targetStage.initialFacing);
            SetCameraPosition(targetStage.initialCameraPos);

            SetCameraAreaPresets(targetStage.cameraAreaData);
        }

        InitializeStage(targetStage);
    }

    public bool IsBossMap() => isBossMap;

    private MapData GetMapData(string mapName)
    {
        // When names repeat, the first match in the array wins.
        var target = mapData.Where(data => data.name == mapName).FirstOrDefault();
        if (target == null)
        {
            Debug.LogError(mapName + "은(는) 리스트에 존재하지 않는 맵 이름입니다.");
            return null;
        }

        return target;
    }

    private void SetCameraPosition(Vector3 pos)
    {
        m_Camera.SetPos(pos);
        // The camera is reset at the new position: shake is called with zeros and any lock is
        // released.
        m_Camera.ShakeCamera(0f, 0);
        m_Camera.IsLocking = false;
    }

    private void SetCameraAreaPresets(CameraArea[] areas)
    {
        m_Camera.SetCameraArea(areas);
    }

    private void InitializeStage(MapData data)
    {
        // Besides the tracked instance, any object tagged "Stage" is also removed; Unity's Destroy
        // takes effect at the end of the frame.
        GameObject oldStage = GameObject.FindGameObjectWithTag("Stage");

        if (oldStage != null)
            Destroy(oldStage);

        if (CurrentMapInstance != null)
            Destroy(CurrentMapInstance);

        // Re-fetched in case this runs before Awake has assigned it.
        if (mapMaker == null)
            mapMaker = GetComponent<MapMaker>();

        // The second argument is true only when the configured difficulty is 2.
        CurrentMapInstance = mapMaker.SpawnMap(data, optionData.difficulty == 2);
        CurrentMapInstance.transform.parent = m_MapRoot;
        CurrentMapInstance.transform.position = Vector3.zero;

        Singleton<ObjectManager>.Instance.DisableAllObjects();

        #region 배경
        directionalLight.color = data.lightData.sunColor;
        // Turns the light so its forward axis points along sunDirection.
        directionalLight.transform.rotation = Quaternion.FromToRotation(Vector3.forward, data.lightData.sunDirection);

        // The scenario channel is optional; when it is unassigned, loading is skipped.
        scenarioEventChannelSO?.Load(data.scenarioID, data.isScenarioReplay);

        if (backgroundImage != null)
        {
            // With no sprite the image is hidden rather than left showing the previous map's
            // background.
            if (data.backgroundSprite == null)
                backgroundImage.enabled = false;
            else
            {
                backgroundImage.enabled = true;
                backgroundImage.sprite = data.backgroundSprite;
            }
        }

        if (backgroundCanvas != null)
        {
            backgroundCanvas.worldCamera = m_Camera.Cameras[0];
            // Puts the background 100 units inside the first camera's far plane, e.g. far plane
            // 1000 places it at 900.
            backgroundCanvas.planeDistance = m_Camera.Cameras[0].farClipPlane - 100;
        }

        RenderSettings.fog = data.isFogEnabled;
        RenderSettings.fogColor = data.fogColor;
        RenderSettings.fogStartDistance = data.fogStartEnd.x;
        RenderSettings.fogEndDistance = data.fogStartEnd.y;
        #endregion

        #region UI 관련
        // Boss maps show the interface and portrait at load, before any boss spawns.
        isBossMap = data.isBossMap;
        if (isBossMap)
        {
            int bossID = data.bossID;
            interfaceEventChannel.SetBossInterface(true);
            interfaceEventChannel.SetBossPortrait(bossID);
        }
        else // 잡몹방일 때 BossInterface off
        {
            interfaceEventChannel.SetBossInterface(false);
        }
        #endregion

        // BGM id and volume come from the map data.
        Singleton<AudioManager>.Instance.PlayBGM(data.bgmID, data.bgmVolume);

        // Block 관련
        Block(data.name);

        // 스테이지 최초 로드 시 무적 해제
        player.IsInvincibility = false;
    }

    /// <summary>
    /// Turns every block off, then enables only the one mapped to the stage name; an unmapped name
    /// or active false leaves all off. While a movie plays, the blocks are left unchanged.
    /// </summary>
    public void Block(string stage, bool active = true)
    {
        if (m_isPlayingMovie)
            return;

        for (int i = 0; i < m_Block.Length; ++i)
        {
            m_Block[i].SetActive(false);
        }

        switch (stage)
        {
            case "mp03001": m_Block[0].SetActive(active); break;
            case "mp06003": m_Block[1].SetActive(active); break;
            case "mp07005": m_Block[2].SetActive(active); break;
            case "mp07007": m_Block[3].SetActive(active); break;
            case "mp09002": m_Block[4].SetActive(active); break;
            case "mp09006_1": m_Block[5].SetActive(active); break;
        }
    }

    private void SetPlayerPositionAndFacing(Vector3 pos, PlayerFacing playerFacing)
    {
        // 한번 누락된 플레이어는 다시 찾아준다.
        if (player == null)
            player = FindObjectOfType<Player>();

        // Throws if no Player exists in the scene even after the search.
        player.transform.position = pos;
        player.SetFacing(playerFacing);
    }

    public KoumajouObject GetKoumajouObject(int index)
    {
        // Indexes the activators MapMaker holds for the spawned map.
        return mapMaker.koumajouObjectActivators[index].GetKoumajouObject();
    }

    public int GetStage()
    {
        if (CurrentMapInstance == null)
            return -1;

        // Returns -1 when no map is spawned; otherwise characters 2 and 3 of the instance name are
        // parsed, e.g. a name starting "mp03" gives 3.
        return int.Parse(CurrentMapInstance.name.Substring(2, 2));
    }
}
