/*
 * Builds a playable map from a MapData asset by instantiating its model and filling it with holder
 * objects for jump triggers, effect areas, point and spot lights, and the appear points of the
 * chosen difficulty. Each builder first clears any same-named holder under the map, so repeated
 * builds replace earlier ones rather than stacking. Appear-point activators report their first
 * spawn back here, and on a boss map a spawn from point number 0 is raised as OnSpawnedBoss.
 * SetEventChannels must run before SpawnMap, since jump triggers receive the channel when they are
 * created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapMaker : MonoBehaviour
{
    const string JumpPointsHolderName = "JumpPoints";
    const string AppearPointsHolderName = "AppearPoints";
    const string PointLightsHolderName = "PointsLights";
    const string SpotLightsHolderName = "SpotLights";
    const string MapEffectsHolderName = "MapEffects";

    [ReadOnly]
    public List<KoumajouObjectActivator> koumajouObjectActivators;

    JumpPointEventChannelSO jumpMapEventChannelForMapJumper;
    public event Action<KoumajouObject> OnSpawnedBoss;
    /// <summary>
    /// Set at the end of each build and read when a spawn is reported, so it reflects the most
    /// recently built map.
    /// </summary>
    bool isBossMap = false;

    public ObjectManager objectManager;

    public void SetEventChannels(JumpPointEventChannelSO jumpMapEventChannelForMapJumper)
    {
        this.jumpMapEventChannelForMapJumper = jumpMapEventChannelForMapJumper;
    }

    public GameObject SpawnMap(MapData mapData, bool isHardMode)
    {
        // Any scene object already named after the map is removed at once with DestroyImmediate,
        // so it is gone before the new model is instantiated.
        var map = GameObject.Find(mapData.name);
        if (map != null)
        {
            DestroyImmediate(map);
        }
        map = Instantiate(mapData.mapModel.model);
        CreateMapPrefab(mapData, map.transform, isHardMode);
        return map;
    }

    private void CreateMapPrefab(MapData data, Transform mapTransform, bool isHardMode = false)
    {
        CreateJumpPoints(data, mapTransform);
        CreateEffectPoints(data, mapTransform);
        CreatePointLights(data, mapTransform);
        CreateSpotLights(data, mapTransform);

        // Only one appear-point set is built, so the other difficulty's points never exist in the
        // scene.
        if (isHardMode)
            CreateAppearPointsOnHardMode(data, mapTransform); // 하드모드 전용 출현포인트 생성
        else
            CreateAppearPointsOnNormalMode(data, mapTransform); // 기본 출현포인트 생성

        isBossMap = data.isBossMap;
    }

    private void CreateJumpPoints(MapData data, Transform mapTransform)
    {
        var jumpPointHolder = CreateHolderObject(mapTransform, JumpPointsHolderName);
        for (int i = 0; i < data.jumpPoints.Length; ++i)
        {
            var obj = new GameObject(string.Format("MapJumper_{0}", i));
            var mapJumper = obj.AddComponent<MapJumper>();
            mapJumper.SetJumpPoint(data.jumpPoints[i]);
            mapJumper.SetJumpMapEvent(jumpMapEventChannelForMapJumper);
            mapJumper.transform.SetParent(jumpPointHolder);
        }
    }

    private void CreateEffectPoints(MapData data, Transform mapTransform)
    {
        var effectPointHolder = CreateHolderObject(mapTransform, MapEffectsHolderName);
        for (int i = 0; i < data.effectPoints.Length; ++i)
        {
            var obj = new GameObject(string.Format("MapEffectArea_{0}", i));
            var mapEffectArea = obj.AddComponent<MapEffectArea>();
            mapEffectArea.SetEffectPoint(data.effectPoints[i]);
            mapEffectArea.transform.SetParent(effectPointHolder);
        }
    }

    private void CreateAppearPointsOnNormalMode(MapData data, Transform mapTransform)
    {
        var appearPointHolder = CreateHolderObject(mapTransform, "AppearPoints_NormalMode");
        CreateAppearPoints(data.appearPointOnNormalMode, appearPointHolder);
    }

    private void CreateAppearPointsOnHardMode(MapData data, Transform mapTransform)
    {
        var appearPointHolder = CreateHolderObject(mapTransform, "AppearPoints_HardMode");
        CreateAppearPoints(data.appearPointOnHardMode, appearPointHolder);
    }

    private void CreateAppearPoints(AppearPoint data, Transform holder)
    {
        // The capacity matches the point count, and the list is new each time, dropping activators
        // from any earlier build.
        koumajouObjectActivators = new List<KoumajouObjectActivator>(data.Length);
        for (int i = 0; i < data.Length; ++i)
        {
            var obj = new GameObject(string.Format("AppearPoint_{0}", i));
            var objActivator = obj.AddComponent<KoumajouObjectActivator>();
            objActivator.transform.SetParent(holder);
            // The handler is attached before SetAppearPoint is called on the activator.
            objActivator.OnSpawned += OnSpawnKoumajouObject;
            koumajouObjectActivators.Add(objActivator);
            objActivator.SetAppearPoint(data[i]);
        }

        // The layer is applied to the holder and its direct children only, not to deeper
        // descendants.
        holder.gameObject.layer = LayerMask.NameToLayer("Invisible");
        for (int i = 0; i < holder.childCount; i++)
        {
            holder.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Invisible");
        }
    }

    private void OnSpawnKoumajouObject(KoumajouObjectActivator activator, KoumajouObject spawnedObject)
    {
        // Unsubscribing here means each activator reports only its first spawn.
        activator.OnSpawned -= OnSpawnKoumajouObject;
        if (activator.AppearPointData.number == 0 && isBossMap)
            OnSpawnedBoss?.Invoke(spawnedObject);
    }

    private void CreatePointLights(MapData data, Transform mapTransform)
    {
        var pointLightHolder = CreateHolderObject(mapTransform, PointLightsHolderName);
        for (int i = 0; i < data.lightData.pointLights.Length; ++i)
        {
            var obj = new GameObject(string.Format("PointLight_{0}", i));
            var light = obj.AddComponent<Light>();
            light.type = LightType.Point;
            light.color = data.lightData.pointLights[i].color;
            light.range = data.lightData.pointLights[i].range;
            // Intensity is taken from the x component of the stored attenuation; the other
            // components are not used.
            light.intensity = data.lightData.pointLights[i].attenuation.x;
            // A bounce intensity of zero keeps these lights out of indirect lighting.
            light.bounceIntensity = 0f;
            light.transform.position = data.lightData.pointLights[i].pos;
            // SetParent keeps the world position set just above, so pos is a world coordinate.
            light.transform.SetParent(pointLightHolder);
        }
    }

    private void CreateSpotLights(MapData data, Transform mapTransform)
    {
        var spotLightHolder = CreateHolderObject(mapTransform, SpotLightsHolderName);
        for (int i = 0; i < data.lightData.spotLights.Length; ++i)
        {
            var obj = new GameObject(string.Format("SpotLight_{0}", i));
            var light = obj.AddComponent<Light>();
            light.type = LightType.Spot;
            light.range = data.lightData.spotLights[i].range;
            light.spotAngle = data.lightData.spotLights[i].outer;
            light.innerSpotAngle = data.lightData.spotLights[i].inner;
            light.intensity = data.lightData.spotLights[i].intensity;
            light.bounceIntensity = 0f;
            light.color = data.lightData.spotLights[i].color;
            // rot holds Euler angles in degrees.
            light.transform.rotation = Quaternion.Euler(data.lightData.spotLights[i].rot);
            light.transform.position = data.lightData.spotLights[i].pos;
            light.transform.SetParent(spotLightHolder);
        }
    }

    private Transform CreateHolderObject(Transform parent, string holderName)
    {
        // Find searches only the direct children of parent by name.
        var target = parent.Find(holderName);
        if (target != null)
        {
            DestroyImmediate(target.gameObject);
        }

        var holder = new GameObject(holderName);
        holder.transform.SetParent(parent);
        // Because it is assigned after parenting, this places the holder at the world origin
        // whatever the map's position.
        holder.transform.position = Vector3.zero;
        return holder.transform;
    }
}
