using UnityEngine;

public static partial class GameSetup
{
    static WindowUI BuildChallengeWindow(Transform canvas) => null;
    static WindowUI BuildCollectionSelectUI(Transform canvas) => null;
}
