// Stand-in for Steamworks.NET's SteamManager script (initializes SteamAPI, runs its callbacks each frame).
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;
    private bool initialized;

    // Creates the SteamManager object on first read when no scene placed one.
    public static bool Initialized
    {
        get
        {
            if (instance == null)
                new GameObject("SteamManager").AddComponent<SteamManager>();
            return instance != null && instance.initialized;
        }
    }

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Unlike Steamworks.NET, no restart-through-Steam or library checks before Init.
        initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (initialized)
            SteamAPI.RunCallbacks();
    }

    private void OnDestroy()
    {
        if (instance != this)
            return;
        instance = null;
        if (initialized)
            SteamAPI.Shutdown();
    }
}
