/*
 * Applies a windowed size chosen by its index in Resoltion, or 1920x1080 full screen.
 */
using UnityEngine;

public class ScreenResolution
{
    /// <summary>
    /// End follows the last size, so its value is the count of sizes.
    /// </summary>
    public enum Resoltion
    {
        R1280_720,
        R1600_900,
        R1920_1080,
        End,
    }

    public static void SetResolution(bool isFullScreen, int resolution)
    {
        ChangeScreenMode(isFullScreen, resolution);
    }

    public static void ChangeScreenMode(bool isFullScreen, int resolution)
    {
        int width = 1920;
        int height = 1080;

        // Full screen always uses 1920x1080 and ignores resolution. In windowed mode, an index
        // with no case, such as End (3) or a negative value, keeps the 1920x1080 default.
        if (!isFullScreen)
        {
            switch ((Resoltion)resolution)
            {
                case Resoltion.R1280_720:
                    width = 1280;
                    height = 720;
                    break;
                case Resoltion.R1600_900:
                    width = 1600;
                    height = 900;
                    break;
                case Resoltion.R1920_1080:
                    width = 1920;
                    height = 1080;
                    break;
            }

            Screen.SetResolution(width, height, false);
        }
        else if(isFullScreen)
        {
            Screen.SetResolution(width, height, true);
        }
    }
}
