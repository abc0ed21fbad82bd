using UnityEngine;
using Xunit;

/// <summary>Rules the jobs rest on, held by the game's own new classes (issue 2, item 8).</summary>
public class RulesTests
{
    [Fact]
    public void ConfigData_WithoutAFileLoadsTheDefaults()
    {
        using var game = new TestGame();
        var config = ScriptableObject.CreateInstance<ConfigData>();
        config.bgm = 5;
        config.LoadConfigData();
        Assert.Equal(Define.BGM_DEFAULT, config.bgm);
    }
}
