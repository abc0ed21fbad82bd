/*
 * Spawns and tracks pooled KoumajouObject instances built from named ObjectData. A request takes
 * an object from the pool, activates it, applies the current slow-magic state, adds it to
 * activatingObjects and subscribes to its OnDisable. When the object disables, the handler
 * unsubscribes, stops tracking it and returns it to the pool. Slow-magic and pause events are
 * broadcast to every tracked object, and CheckSkillAction counts kills made during a two-second
 * window to award an achievement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Carries the spawn arguments as one object; GetKoumajouObject may rewrite name in place when
/// isSpecial is set.
/// </summary>
public class KoumajouCreationData
{
    public string name;
    public Vector3 pos;
    public bool isFacingRight;
    public int motionIndex;
    public int limit;
    public bool isInstall;
    public int partner;
    public KoumajouObject parent;
}

public class ObjectManager : Singleton<ObjectManager>
{
    [Header("Pool")]
    [SerializeField] private KoumajouObjectPoolSO pool;
    [SerializeField] private int initialPoolSize = 50;

    [Header("Object Data")]
    [SerializeField] private ObjectData[] objectData;

    [Header("Materials")]
    [SerializeField] private Material[] materials;
    [SerializeField] private Material whiteMaterial;

    [Header("Event Listeners")]
    [SerializeField] private IntEventChannelSO slowMagicEventChannel;
    [SerializeField] private BoolEventChannelSO pauseEventChannel;

    public CameraManager m_Camera;
    private int slowMagicState = 0;
    public StageManager stageManager;
    public Achievement achievement;
    public bool isSpecial = false;
    public AudioClip SpecialHit;


    private List<KoumajouObject> activatingObjects = new List<KoumajouObject>();
    public int ClearParts = 0;

    private int killCount;
    private bool isSkillActive;

    protected override void Awake()
    {
        base.Awake();

        // Only the instance that survives the singleton check prewarms the pool and parents pooled
        // objects to itself.
        if (!shouldDestroy)
        {
            pool.Prewarm(initialPoolSize);
            pool.SetParent(transform);
        }
    }

    private void OnEnable()
    {
        slowMagicEventChannel.OnEventRised += SetSlowMagicEffect;
        pauseEventChannel.OnEventRised += Pause;
    }

    private void OnDisable()
    {
        slowMagicEventChannel.OnEventRised -= SetSlowMagicEffect;
        pauseEventChannel.OnEventRised -= Pause;
    }

    public KoumajouObject GetKoumajouObject(string name, Vector3 pos, bool isFacingRight, int motionIndex, int limit = 0, bool install = false, int partner = -1, KoumajouObject parent = null)
    {
        KoumajouCreationData data = new KoumajouCreationData
        {
            name = name,
            pos = pos,
            isFacingRight = isFacingRight,
            motionIndex = motionIndex,
            limit = limit,
            isInstall = install,
            partner = partner,
            parent = parent
        };

        return GetKoumajouObject(data);
    }

    public KoumajouObject GetKoumajouObject(KoumajouCreationData data)
    {
        KoumajouObject obj = RequestKoumajouObjectFromPool();

        // With isSpecial set, the three ch01 names are swapped for their _blue variants before
        // lookup; for example, "ch01b" becomes "ch01b_blue". This changes the caller's data
        // object.
        if(isSpecial)
        {
            if(data.name == "ch01")
            {
                data.name = "ch01_blue";
            }
            if(data.name == "ch01b")
            {
                data.name = "ch01b_blue";
            }
            if(data.name == "ch01h")
            {
                data.name = "ch01h_blue";
            }

        }

        // Takes the first ObjectData whose name matches exactly; any later duplicates are ignored.
        ObjectData getData = objectData.Where((e) => e.name == data.name).FirstOrDefault();
        if (getData == null)
        {
            Debug.LogError("<" + data.name + ">라는 이름의 ObjectData를 찾지 못했습니다.");
            return null;
        }

        obj.SetData(getData, data.pos, data.isFacingRight, data.motionIndex, data.limit, data.isInstall, data.partner, data.parent);
        obj.gameObject.name = getData.name;

        return obj;
    }

    public Material GetMaterial(int index)
    {
        return materials[index];
    }
    public Material GetWhiteMaterial()
    {
        return whiteMaterial;
    }
    public void DisableAllObjects()
    {
        // Loops over a copy, so handlers that remove entries from activatingObjects during the
        // loop do not break enumeration; objects that are already inactive are skipped.
        foreach (KoumajouObject kObj in activatingObjects.ToArray())
        {
            if(kObj.gameObject.activeSelf)
                kObj.DisableObject();
        }
    }

    public void SetSlowMagicEffect(int value)
    {
        // Stored so that objects requested later receive the same state in
        // RequestKoumajouObjectFromPool.
        slowMagicState = value;
        foreach (KoumajouObject obj in activatingObjects.ToArray())
        {
            obj.SetSlowMaicEffect(value);
        }
    }

    public void Pause(bool enable)
    {
        foreach (KoumajouObject kObj in activatingObjects.ToArray())
        {
            // Disabling the component stops its per-frame updates while paused; the objects stay
            // active and tracked.
            kObj.enabled = !enable;
        }
    }

    private KoumajouObject RequestKoumajouObjectFromPool()
    {
        KoumajouObject obj = pool.Request();
        // A null from the pool is returned as is and is not tracked.
        if (obj != null)
        {
            obj.gameObject.SetActive(true);
            obj.SetSlowMaicEffect(slowMagicState);
            activatingObjects.Add(obj);
            obj.OnDisable += OnKoumajouObjectDisable;
        }

        return obj;
    }

    private void OnKoumajouObjectDisable(KoumajouObject obj)
    {
        // Kills count only during CheckSkillAction's window. The range test relies on enum order
        // and counts types from Monster to Doll and from Remillia to EndBoss, inclusive.
        if (isSkillActive)
        {
            // Skill의 피해를 받았을 때 killCount를 증가
            ObjectData.ObjectType curObjType = obj.GetObjType();
            if (curObjType is >= ObjectData.ObjectType.Monster and <= ObjectData.ObjectType.Doll or >= ObjectData.ObjectType.Remillia and <= ObjectData.ObjectType.EndBoss)
            {
                killCount++;
            }
        }

        if (obj.GetObjType() == ObjectData.ObjectType.EndBoss_Parts)
        {
            Debug.Log("부품파괴: " + obj.name);  
            ClearParts++;
        }

        // Unsubscribes before returning the object to the pool, so a reused object does not call
        // this handler twice for one disable.
        obj.OnDisable -= OnKoumajouObjectDisable;
        activatingObjects.Remove(obj);
        pool.Return(obj);
    }

    /// <summary>스킬 발동 시 호출, 2초 동안 5마리 처치하면 업적 해방</summary>
    public IEnumerator CheckSkillAction()
    {
        // Must be started with StartCoroutine. killCount restarts at zero on each call and is
        // compared only after the flag is cleared, so kills after the window are not counted.
        isSkillActive = true;
        killCount = 0;
        yield return new WaitForSeconds(2);
        isSkillActive = false;

        if (killCount >= 5)
        {
            achievement.SetData(34, 1,false);
        }
    }
}
