/*
 * Serialized description of one map: source text file, player and camera start, jump points to
 * other maps, separate appear-point sets for normal and hard modes, effect areas, model, lights,
 * camera areas with a preset index, background, fog, scenario, boss and music settings; the nested
 * classes' constructors fill their arrays with fresh instances.
 */
using System.Linq;
using UnityEngine;

public class MapData : ScriptableObject
{
    [ReadOnly] public TextAsset baseFile = default;
    public Vector3 initialPlayerPos;
    public PlayerFacing initialFacing;
    public Vector3 initialCameraPos;

    public JumpPoint[] jumpPoints;
    public AppearPoint appearPointOnNormalMode;
    public AppearPoint appearPointOnHardMode;
    public EffectPoint[] effectPoints;

    public MapModel mapModel = default;

    public LightData lightData;

    public CameraArea[] cameraAreaData;

    public Sprite backgroundSprite;

    public bool isFogEnabled;
    public Color fogColor;
    public Vector2 fogStartEnd;

    public int scenarioID;
    public bool isScenarioReplay;

    public int bossID;
    public bool isBossMap;

    public float bgmVolume;
    public int bgmID;
}

[System.Serializable]
public class JumpPoint
{
    public string mapName;
    public Vector3 pos;
    public Vector2 areaPointA;
    public Vector2 areaPointB;
    public Vector3 cameraPos;
    public PlayerFacing playerFacing;

    public JumpPoint() { }
    public JumpPoint(string mapName) => this.mapName = mapName;

    /// <summary>
    /// True only when both area corners and both positions are zero, so the point carries nothing
    /// but its map name; Unity's vector == is approximate, so values within a tiny tolerance of
    /// zero count too.
    /// </summary>
    public bool IsMapNameTheOnlyUseful =>
            areaPointA == areaPointB && areaPointA == Vector2.zero &&
            pos == cameraPos && pos == Vector3.zero;
}

[System.Serializable]
public class AppearPoint
{
    [SerializeField] Data[] data = default;

    public Data this[int index] => data[index];

    public int Length => data.Length;

    /// <summary>
    /// Creating the array alone yields nulls, so Select swaps in a new Data per slot; a count of 0
    /// gives an empty array.
    /// </summary>
    public AppearPoint(int countOfData)
    {
        data = new Data[countOfData];
        data = data.Select(_ => new Data()).ToArray();
    }

    [System.Serializable]
    public class Data
    {
        public string objectName;
        public int number;
        public int motionIndex;
        public Vector3 pos;
        public PlayerFacing playerFacing;
        public int install;

        /// <summary>
        /// The area is an 80-by-80 square centred on pos: pos (100, 20) gives corners (60, -20) and
        /// (140, 60).
        /// </summary>
        public Vector2 AreaLeftBottomPoint => new(pos.x - 40f, pos.y - 40f);
        public Vector2 AreaRightTopPoint => new(pos.x + 40f, pos.y + 40f);
    }
}

[System.Serializable]
public class EffectPoint
{
    public Vector2 areaPointA;
    public Vector2 areaPointB;
    public int type;
}

[System.Serializable]
public class MapModel
{
    public GameObject model = default;
    public string animaitonDefineFileName;
}

[System.Serializable]
public class LightData
{
    public Vector3 sunDirection;
    public Color sunColor;
    public PointLightData[] pointLights;
    public SpotLightData[] spotLights;

    /// <summary>
    /// Arrays are built only for positive counts; with the default 0 the constructed instance
    /// leaves pointLights or spotLights null, and each built array gets a new element per slot.
    /// </summary>
    public LightData(int countOfPointLights = 0, int countOfSpotLights = 0)
    {
        if (countOfPointLights > 0)
        {
            pointLights = new PointLightData[countOfPointLights];
            pointLights = pointLights.Select(_ => new PointLightData()).ToArray();
        }

        if (countOfSpotLights > 0)
        {
            spotLights = new SpotLightData[countOfSpotLights];
            spotLights = spotLights.Select(_ => new SpotLightData()).ToArray();
        }
    }

    [System.Serializable]
    public class PointLightData
    {
        public Vector3 pos;
        public Color color;
        public float range;
        public Vector3 attenuation;
    }

    [System.Serializable]
    public class SpotLightData
    {
        public Vector3 pos;
        public Vector3 rot;
        public Color color;
        public float range;
        public float intensity;
        public float inner;
        public float outer;
    }
}

[System.Serializable]
public class CameraArea
{
    public Vector2 startPos;
    public Vector2 endPos;
    public int presetIndex;
}
