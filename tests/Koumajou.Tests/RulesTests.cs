using System.Linq;
using Steamworks;
using UnityEngine;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;
using Xunit;

/// <summary>Rules the jobs rest on, held by the game's own new classes (issue 2, item 8).</summary>
public class RulesTests
{
    [Fact]
    public void ConfigData_DefaultsWithoutFile_ThenSavesAndLoads()
    {
        using var game = new TestGame();
        var config = ScriptableObject.CreateInstance<ConfigData>();
        config.bgm = 5;
        config.LoadConfigData();
        Assert.Equal(Define.BGM_DEFAULT, config.bgm);

        config.language = (int)ConfigData.Language.Jp;
        config.bgm = 10;
        config.isFullScreen = true;
        config.resolution = 2;
        config.SaveConfigData();
        var loaded = ScriptableObject.CreateInstance<ConfigData>();
        loaded.LoadConfigData();
        Assert.Equal((2, 10, true, 2), (loaded.language, loaded.bgm, loaded.isFullScreen, loaded.resolution));
    }

    [Fact]
    public void Achievement_ProgressKeptAcrossSaveAndLoad_UnlocksOnSteamAtGoal()
    {
        using var game = new TestGame();
        const int index = (int)AchivementName.hong_achievement_5_3;
        AchievementManager.Init();
        AchievementManager.TryLock(index);
        var goals = Enumerable.Repeat(1, index + 1).ToArray();
        goals[index] = 3;

        var achievement = ScriptableObject.CreateInstance<Achievement>().SetField("goals", goals);
        achievement.SetData(index);
        achievement.SaveAchievementData();
        var loaded = ScriptableObject.CreateInstance<Achievement>().SetField("goals", goals);
        loaded.LoadAchievementData();
        loaded.SetData(index);
        Assert.False(Unlocked(index));
        loaded.SetData(index);
        Assert.True(Unlocked(index));
    }

    static bool Unlocked(int index)
    {
        SteamUserStats.GetAchievement(((AchivementName)index).ToString(), out bool unlocked);
        return unlocked;
    }

    [Fact]
    public void AudioObjectPool_HandsOutAndTakesBackMembers()
    {
        Engine.Reset();
        var prefab = SceneLoader.CreatePrefab("AudioObject", go => go.AddComponent<AudioObject>());
        var pool = ScriptableObject.CreateInstance<AudioObjectPoolSO>().SetField("prefab", prefab.GetComponent<AudioObject>());
        var parent = new GameObject("AudioManager").transform;
        pool.Prewarm(1);
        pool.SetParent(parent);

        var first = pool.Request();
        Assert.Same(parent, first.transform.parent);
        Assert.False(first.gameObject.activeSelf);
        Assert.NotSame(first, pool.Request());

        first.gameObject.SetActive(true);
        pool.Return(first);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.Request());
    }

    [Fact]
    public void FadeManager_FlagsOnAtOnceAndOffWhenDone()
    {
        Engine.Reset();
        var fade = new GameObject("FadeManager").AddComponent<FadeManager>();
        fade.FadeOut(Define.FADEING_SPEED);
        Assert.True(fade.IsFadingOut && fade.IsFading);
        Engine.Run(6);
        Assert.True(fade.IsFadingOut);
        Engine.Run(1);
        Assert.False(fade.IsFading);
        Assert.Equal(1f, fade.Alpha);

        fade.FadeIn(Define.FADEING_SPEED);
        Assert.True(fade.IsFadingIn && !fade.IsFadingOut);
        Engine.Run(7);
        Assert.False(fade.IsFading);
        Assert.Equal(0f, fade.Alpha);
    }
}
