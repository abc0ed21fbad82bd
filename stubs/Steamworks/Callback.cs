// Stand-in for Steamworks.NET's Callback<T> (handlers that SteamAPI.RunCallbacks calls for each queued T).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        /// <summary>
        /// Handlers stay registered for good here; Steamworks.NET's Callback&lt;T&gt; can drop them
        /// with Unregister or Dispose.
        /// </summary>
        private static readonly List<Callback<T>> created = new List<Callback<T>>();
        private readonly Action<T> handler;

        private Callback(Action<T> handler)
        {
            this.handler = handler;
        }

        public static Callback<T> Create(Action<T> handler)
        {
            var callback = new Callback<T>(handler);
            created.Add(callback);
            return callback;
        }

        internal static void Dispatch(T value)
        {
            foreach (var callback in created.ToArray())
                callback.handler(value);
        }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
    }
}
