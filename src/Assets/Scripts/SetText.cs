/*
 * Fills a TextMeshPro label with text for the current language and picks the font assigned to that
 * language.
 */
using UnityEngine;
using TMPro;

public class SetText : MonoBehaviour
{
    [Header("ConfigData")]
    [SerializeField]
    private ConfigData configData;

    [Header("TextManager")]
    [SerializeField]
    private TextManager textManager;

    [Header("Text Category")]
    [SerializeField]
    private TextManager.Category category;

    [Header("Text Key")]
    [SerializeField]
    private string key;

    public TMP_FontAsset[] m_FontAsset;

    private void Start()
    {
        // Writes 0 back to the shared ConfigData, so every reader sees a NONE language as 0 from
        // then on.
        if (configData.language == (int)ConfigData.Language.NONE)
        {
            configData.language = 0;
        }

        // Text is printed automatically only when both category and key are set in the inspector.
        if (category != TextManager.Category.None && key != "")
        {
            PrintText(category, key);
        }
    }

    public void PrintText(TextManager.Category category, string key)
    {
        GetComponent<TextMeshProUGUI>().text = textManager.GetText(category, key);
        // Fonts are indexed at language + 1, so m_FontAsset needs at least language + 2 entries.
        GetComponent<TextMeshProUGUI>().font = m_FontAsset[configData.language + 1];
    }

    public void PrintText(string text)
    {
        GetComponent<TextMeshProUGUI>().text = text;
        GetComponent<TextMeshProUGUI>().font = m_FontAsset[configData.language + 1];
    }
}
