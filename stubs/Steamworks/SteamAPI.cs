// Stand-in for Steamworks.NET's SteamAPI, SteamUser and SteamUtils (client state and the callback queue).
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
    }

    public struct AppId_t
    {
        public uint m_AppId;
    }

    public static class SteamAPI
    {
        private static readonly Queue<Action> pending = new Queue<Action>();

        internal static bool IsInitialized { get; private set; }

        public static bool Init()
        {
            IsInitialized = true;
            SteamUserStats.Load();
            return true;
        }

        // Delivers the callbacks queued so far (not the ones their handlers queue).
        public static void RunCallbacks()
        {
            for (int count = pending.Count; count > 0; count--)
                pending.Dequeue()();
        }

        public static void Shutdown()
        {
            IsInitialized = false;
            pending.Clear();
        }

        internal static void Post<T>(T value) where T : struct
        {
            pending.Enqueue(() => Callback<T>.Dispatch(value));
        }
    }

    public static class SteamUser
    {
        public static bool BLoggedOn() => SteamAPI.IsInitialized;
    }

    public static class SteamUtils
    {
        private static uint? appId;

        // The app id comes from STEAM_APPID, else steam_appid.txt beside the program, else 480.
        public static AppId_t GetAppID()
        {
            if (appId == null)
            {
                string text = Environment.GetEnvironmentVariable("STEAM_APPID");
                string file = Path.Combine(AppContext.BaseDirectory, "steam_appid.txt");
                if (string.IsNullOrWhiteSpace(text) && File.Exists(file))
                    text = File.ReadAllText(file);
                appId = uint.TryParse(text?.Trim(), out uint id) ? id : 480u;
            }
            return new AppId_t { m_AppId = appId.Value };
        }
    }
}
