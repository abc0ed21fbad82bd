/*
 * Maps Input System control paths to button icons for the detected controller family. Awake
 * registers one sprite array per PadType, detects the current pad, and subscribes to device
 * changes so that adding a device re-runs detection while a gamepad is current; OnDestroy removes
 * that handler. GetKeyImg then picks an icon from the detected PadType's array according to which
 * control name appears in the path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class KeyConfigManager : MonoBehaviour
{
    [SerializeField] private Sprite[] switchImgs;
    [SerializeField] private Sprite[] xboxImgs;
    [SerializeField] private Sprite[] ps5Imgs;

    /// <summary>
    /// Filled once in Awake; each array needs at least nine sprites, since GetKeyImg reads indices
    /// 0 through 8.
    /// </summary>
    private Dictionary<PadType, Sprite[]> keyImages = new Dictionary<PadType, Sprite[]>();
    private PadType padType;
    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the same delegate instance that Awake added.
    /// </summary>
    private System.Action<InputDevice, InputDeviceChange> onDeviceChange;
    public bool IsGamePad => Gamepad.current != null;

    private void Awake()
    {
        keyImages.Add(PadType.Xbox, xboxImgs);
        keyImages.Add(PadType.Switch, switchImgs);
        keyImages.Add(PadType.PS5, ps5Imgs);

        CheckPadType();

        onDeviceChange = (device, change) =>
        {
            if (change == InputDeviceChange.Added)
            {
                Debug.Log("New device added: " + device);

                if (IsGamePad)
                {
                    CheckPadType();
                }
            }
        };
        InputSystem.onDeviceChange += onDeviceChange;
    }

    private void OnDestroy()
    {
        InputSystem.onDeviceChange -= onDeviceChange;
    }

    /// <summary>
    /// There are only two outcomes: a current pad whose display name contains "Dual" gives PS5, and
    /// any other gives Xbox. With no gamepad, padType keeps its previous value.
    /// </summary>
    private void CheckPadType()
    {
        if (IsGamePad)
        {
            if (Gamepad.current.displayName.Contains("Dual"))
            {
                padType = PadType.PS5;
            }
            else
            {
                padType = PadType.Xbox;
            }
        }
    }

    public Sprite GetKeyImg(string path)
    {
        if(string.IsNullOrEmpty(path))
        {
            return null;
        }
        else
        {
            // Checks run in this order and the first matching substring wins; Contains is
            // case-sensitive. For example "<Gamepad>/buttonWest" yields index 3, and a path naming
            // none of these controls returns null.
            if (path.Contains("West"))
            {
                return keyImages[padType][3];
            }
            else if (path.Contains("East"))
            {
                return keyImages[padType][0];
            }
            else if (path.Contains("South"))
            {
                return keyImages[padType][1];
            }
            else if (path.Contains("North"))
            {
                return keyImages[padType][2];
            }
            else if (path.Contains("leftShoulder"))
            {
                return keyImages[padType][4];
            }
            else if (path.Contains("rightShoulder"))
            {
                return keyImages[padType][5];
            }
            else if (path.Contains("leftTrigger"))
            {
                return keyImages[padType][6];
            }
            else if (path.Contains("rightTrigger"))
            {
                return keyImages[padType][7];
            }
            else if (path.Contains("start"))
            {
                return keyImages[padType][8];
            }
            else
            {
                return null;
            }
        }
    }
}
