/*
 * Serves localized strings by category, loading each category's comma-separated TextAsset on first
 * request and caching it in a dictionary. Each line holds a key followed by one column per
 * language. The column read is configData.language + 1, falling back to column 1 and then column 2
 * when that value is empty. ReplaceScript strips surrounding quotes and turns escape marks back
 * into commas and quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public enum Category
    {
        None,
        Achievement,
        Bgm,
        Character,
        Etc,
        Movie,
        StageName,
        Tutorial
    }
    /// <summary>
    /// Assets are found by name equal to the Category name, e.g. "Achievement".
    /// </summary>
    [SerializeField] private TextAsset[] m_TextList;
    [Header("ConfigData")]
    [SerializeField] private ConfigData configData;

    private Dictionary<string, string> m_AchievementData;
    private Dictionary<string, string> m_BgmData;
    private Dictionary<string, string> m_CharacterData;
    private Dictionary<string, string> m_EtcData;
    private Dictionary<string, string> m_MovieData;
    private Dictionary<string, string> m_StageNameData;
    private Dictionary<string, string> m_TutorialData;

    /// <summary>
    /// An unknown key throws KeyNotFoundException; Category.None returns an empty string.
    /// </summary>
    public string GetText(Category category, string key)
    {
        switch (category)
        {
            case Category.Achievement:
                // The language is read only at load, so a later change to configData.language does
                // not alter a category already cached.
                if (m_AchievementData == null)
                    m_AchievementData = LoadData(category.ToString());
                return m_AchievementData[key];
            case Category.Bgm:
                if (m_BgmData == null)
                    m_BgmData = LoadData(category.ToString());
                return m_BgmData[key];
            case Category.Character:
                if (m_CharacterData == null)
                    m_CharacterData = LoadData(category.ToString());
                return m_CharacterData[key];
            case Category.Etc:
                if (m_EtcData == null)
                    m_EtcData = LoadData(category.ToString());
                return m_EtcData[key];
            case Category.Movie:
                if (m_MovieData == null)
                    m_MovieData = LoadData(category.ToString());
                return m_MovieData[key];
            case Category.StageName:
                if (m_StageNameData == null)
                    m_StageNameData = LoadData(category.ToString());
                return m_StageNameData[key];
            case Category.Tutorial:
                if (m_TutorialData == null)
                    m_TutorialData = LoadData(category.ToString());
                return m_TutorialData[key];
        }
        return "";
    }

    private static string ReplaceScript(string original)
    {
        // A leading quote removes the first and last characters, e.g. "abc" wrapped in quotes
        // becomes abc.
        if (original.Length > 0 && original[0] == '"') original = original[1..^1];
        if (original.Contains("┒")) original = original.Replace("┒", ",");
        if (original.Contains("┚")) original = original.Replace("┚", "\"");

        return original;
    }

    private Dictionary<string, string> LoadData(string name)
    {
        Dictionary<string, string> res = new Dictionary<string, string>();
        // Lines split only on \r\n; blank lines are dropped.
        var data = m_TextList.Where(e => e.name == name).FirstOrDefault().text.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < data.Length; ++i)
        {
            char divideCharacter = ',';
            // A plain comma split, so commas inside a value must be written with the escape mark.
            var dataLine = data[i].Split(divideCharacter);
            var key = dataLine[0];
            // Language 0 reads column 1, and language 2 reads column 3.
            var value = ReplaceScript(dataLine[configData.language + 1]);
            if (string.IsNullOrEmpty(value))
            {
                value = ReplaceScript(dataLine[1]);
                if(string.IsNullOrEmpty(value))
                    value = ReplaceScript(dataLine[2]);
            }
            // Add throws on a duplicate key.
            res.Add(key, value);
        }

        return res;
    }
}
