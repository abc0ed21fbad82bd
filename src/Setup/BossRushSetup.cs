using UnityEngine;

public static partial class GameSetup
{
    static WindowUI BuildBossRushWindow(Transform canvas) => null;
}
