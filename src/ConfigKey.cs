/*
 * Shows one key-binding row as either a gamepad icon or keyboard text, with an optional paired
 * icon and label that copy each change. Selecting the row swaps the text gradients.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfigKey : MonoBehaviour
{
    [SerializeField]
    TMP_Text text;
    [SerializeField]
    Image keyImg;
    [SerializeField]
    TMP_Text keyTxt;
    [SerializeField]
    Image pairKeyImg;
    [SerializeField]
    TMP_Text pairKeyTxt;
    [SerializeField]
    TMP_ColorGradient[] colors;

    bool isPad = false;

    public void Init(bool isGamePad, bool isMapping = false)
    {
        isPad = isGamePad;

        keyImg.gameObject.SetActive(isPad);
        keyTxt.gameObject.SetActive(!isPad);

        if(pairKeyImg != null) pairKeyImg.gameObject.SetActive(isPad);
        if(pairKeyTxt != null) pairKeyTxt.gameObject.SetActive(!isPad);

        if(isMapping) UnSelect();
    }

    public void Select()
    {
        // colors needs at least two presets: index 1 is the selected look and index 0 the normal
        // one.
        keyTxt.colorGradientPreset = colors[1];
        text.colorGradientPreset = colors[1];
    }

    public void UnSelect()
    {
        keyTxt.colorGradientPreset = colors[0];
        text.colorGradientPreset = colors[0];
    }

    public void ChangeImage(Sprite sprite)
    {
        keyImg.sprite = sprite;
        if(pairKeyImg != null) pairKeyImg.sprite = sprite;
    }

    public void ChangeText(string str)
    {
        // Keeps only the segment after the first '/', so "<Keyboard>/space" gives "SPACE" and
        // "a/b/c" gives "B". A string without '/' throws IndexOutOfRangeException.
        string key = str.Split('/')[1].ToUpper();

        keyTxt.text = key;
        if (pairKeyTxt != null) pairKeyTxt.text = key;
    }
}
