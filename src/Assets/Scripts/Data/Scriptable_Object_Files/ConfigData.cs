/*
 * Holds the option settings as an asset and reads or writes them as a one-section INI text file in
 * the save folder. LoadConfigData fills every field from the file, or falls back to the defaults
 * with language 0 when the file is absent. SaveConfigData writes every field back, creating the
 * folder first, and stores the boolean as 1 or 0.
 */
using System.IO;
using UnityEngine;

/// <summary>オプション設定。config.data に INI 形式で保存する</summary>
[CreateAssetMenu(menuName = "Scriptable Objects/Config Data")]
public class ConfigData : ScriptableObject
{
    /// <summary>
    /// NONE is -1, so Kor is 0 and Zh_chs is 5; the language field holds these as plain ints.
    /// </summary>
    public enum Language { NONE = -1, Kor, En, Jp, Fr, Zh_cht, Zh_chs }

    private const string SECTION = "Config Data";

    /// <summary>
    /// Stays NONE until LoadConfigData runs.
    /// </summary>
    public int language = (int)Language.NONE;
    public int stock = Define.STOCK_DEFAULT;
    public int difficulty = Define.DIFFICULTY_DEFAULT;
    public int bgm = Define.BGM_DEFAULT;
    public int se = Define.SE_DEFAULT;
    public int voice = Define.VOICE_DEFAULT;
    public bool isFullScreen = Define.FULLSCREEN_DEFAULT;
    public int resolution;

    private static string FilePath => Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.CONFIG_FILE_NAME);

    /// <summary>初期値に戻す(言語はそのまま)</summary>
    public void SetDeafult()
    {
        stock = Define.STOCK_DEFAULT;
        difficulty = Define.DIFFICULTY_DEFAULT;
        bgm = Define.BGM_DEFAULT;
        se = Define.SE_DEFAULT;
        voice = Define.VOICE_DEFAULT;
        isFullScreen = Define.FULLSCREEN_DEFAULT;
        resolution = 0;
    }

    /// <summary>ファイルがなければ初期値 (言語は SetText と同じく 0)</summary>
    public void LoadConfigData()
    {
        if (!File.Exists(FilePath))
        {
            SetDeafult();
            language = 0;
            return;
        }

        // The key names read here must match the ones SaveConfigData writes below.
        Init init = new Init(File.ReadAllText(FilePath));
        language = init.GetInt(SECTION, "language");
        stock = init.GetInt(SECTION, "stock");
        difficulty = init.GetInt(SECTION, "difficulty");
        bgm = init.GetInt(SECTION, "bgm");
        se = init.GetInt(SECTION, "se");
        voice = init.GetInt(SECTION, "voice");
        // Any nonzero value counts as full screen, which matches the 1 or 0 written on save.
        isFullScreen = init.GetInt(SECTION, "isFullScreen") != 0;
        resolution = init.GetInt(SECTION, "resolution");
    }

    public void SaveConfigData()
    {
        var text = $"[{SECTION}]\r\nlanguage={language}\r\nstock={stock}\r\ndifficulty={difficulty}\r\n" +
                   $"bgm={bgm}\r\nse={se}\r\nvoice={voice}\r\nisFullScreen={(isFullScreen ? 1 : 0)}\r\nresolution={resolution}";

        if (!Directory.Exists(Define.SAVE_FILE_DIRECTORY_PATH))
            Directory.CreateDirectory(Define.SAVE_FILE_DIRECTORY_PATH);

        File.WriteAllText(FilePath, text);
    }
}
