// Stand-in for the sign-in and achievements service (GooglePlayGames): one local player, who is
// signed in by Authenticate; achievements are recorded in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public bool IsUnlocked { get; internal set; }
    }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        bool signedIn;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;
        public string userName => signedIn ? "Local Player" : "";

        /// <summary>
        /// Sign-in here always succeeds and reports true, silent or not; the real service can fail
        /// and report false.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent) { signedIn = true; callback?.Invoke(true); }
        public void SignOut() => signedIn = false;

        /// <summary>The achievement with that id, unlocked or not.</summary>
        public Achievement GetAchievement(string id)
        {
            if (!achievements.TryGetValue(id, out Achievement a)) achievements[id] = a = new Achievement { Id = id, Name = id };
            return a;
        }

        /// <summary>
        /// Only flags the in-memory entry; the real plugin reports the unlock to the game service.
        /// </summary>
        public void UnlockAchievement(string id, Action<bool> callback) { GetAchievement(id).IsUnlocked = true; callback?.Invoke(true); }
        public void ShowAchievementsUI() => Debug.Log("ShowAchievementsUI");
    }
}
