/*
 * Tracks per-frame button edges for each connected gamepad, or for the keyboard when no gamepad
 * exists, and exposes them through read calls that also consume that state. Start builds one state
 * dictionary per gamepad present at that moment, or a single one that is the template itself for
 * keyboard play. Update then writes DOWN on a press edge and UP on a release edge into those
 * dictionaries every frame. GetKeyDown and GetKeyUp are the only places that move DOWN to HOLD and
 * UP to NONE, so an edge stays visible until some caller reads it, and only the first caller sees
 * it. The idx argument picks a player's dictionary by gamepad order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

// new input system에서는 키 입력을 체크할 때 id를 부여한 딕셔너리를 사용한다.
// 일일이 체크하는 방식에서 Hash방식으로 변경
// 딕셔너리 사용으로 인한 1P, 2P 입력의 어려움때문에 리스트 사용
// 리스트에 dic를 넣고 idx로 구별하여 사용

public class AftertimeKey : Singleton<AftertimeKey>
{
    // 키의 상태 체크
    public enum ButtonAction
    {
        /// <summary>
        /// The update methods only ever write DOWN and UP. NONE is the starting value and is
        /// restored only by GetKeyUp, and HOLD is written only by GetKeyDown.
        /// </summary>
        NONE = 0,   // 키가 입력중이 아닐때
        DOWN,       // 키가 눌렸을 때 
        UP,         // 키가 땠을 때
        HOLD,       // 눌린 것을 GetKeyDown으로 읽은 뒤 누르고 있을 때
    }

    /// <summary>
    /// Because None is -1, LS_Up is 0 and Length equals the count of real keys (25), so the update
    /// loops run from LS_Up through Any. A new key must sit before Length. It also needs a keyCodes
    /// entry, or reading it before its first write throws KeyNotFoundException, and a case in each
    /// update method, or it never leaves NONE.
    /// </summary>
    public enum Key
    {
        /// <summary>
        /// None and Length have no entry in any state dictionary, so passing either to the getters
        /// throws KeyNotFoundException.
        /// </summary>
        None = -1,

        // 왼쪽 조이스틱 키코드
        LS_Up,      // 위
        LS_Down,    // 아래
        LS_Left,    // 왼쪽
        LS_Right,   // 오른쪽

        // 오른쪽 조이스틱 키코드
        RS_Up,      // 위
        RS_Down,    // 아래
        RS_Left,    // 왼쪽
        RS_Right,   // 오른쪽

        // 방향 패드 키
        Up,         // 상
        Down,       // 하
        Left,       // 좌
        Right,      // 우

        // 버튼 면 버튼 키코드
        A,          // 남쪽 버튼
        B,          // 동쪽 버튼
        X,          // 서쪽 버튼
        Y,          // 북쪽 버튼
        L,
        R,
        ZL,
        ZR,

        Select,     // 셀렉트 버튼
        Start,      // 시작 버튼
        LS_Button,  // 왼쪽 조이스틱 버튼
        RS_Button,  // 오른쪽 조이스틱 버튼

        /// <summary>
        /// Any is computed from all pad buttons, or from the keyboard's anyKey, not from the other
        /// entries.
        /// </summary>
        Any,        // 모든 키

        Length,     // 키 테이블 길이
    };

    // private key dicatonary
    Dictionary<Key, ButtonAction> keyCodes = new Dictionary<Key, ButtonAction>()
    {
        // 조이스틱 방향을 상하좌우 4 파트로 나누어 8방향으로 체크
        { Key.LS_Up,    ButtonAction.NONE },
        { Key.LS_Down,  ButtonAction.NONE },
        { Key.LS_Left,  ButtonAction.NONE },
        { Key.LS_Right, ButtonAction.NONE },

        { Key.RS_Up,    ButtonAction.NONE },
        { Key.RS_Down,  ButtonAction.NONE },
        { Key.RS_Left,  ButtonAction.NONE },
        { Key.RS_Right, ButtonAction.NONE },

        { Key.Up,    ButtonAction.NONE },
        { Key.Down,  ButtonAction.NONE },
        { Key.Left,  ButtonAction.NONE },
        { Key.Right, ButtonAction.NONE },

        { Key.A, ButtonAction.NONE },
        { Key.B, ButtonAction.NONE },
        { Key.X, ButtonAction.NONE },
        { Key.Y, ButtonAction.NONE },
        { Key.L, ButtonAction.NONE },
        { Key.R, ButtonAction.NONE },
        { Key.ZL, ButtonAction.NONE },
        { Key.ZR, ButtonAction.NONE },

        { Key.Select, ButtonAction.NONE },
        { Key.Start, ButtonAction.NONE },
        { Key.LS_Button, ButtonAction.NONE },
        { Key.RS_Button, ButtonAction.NONE },

        { Key.Any, ButtonAction.NONE },
    };

    /// <summary>
    /// Set at the end of Start. Until then the getters return false instead of indexing an empty
    /// inputList.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// Holds one state dictionary per player, indexed in Gamepad.all order as of Start. Its length
    /// is fixed at Start and does not follow pads connected or removed later.
    /// </summary>
    public List<Dictionary<Key, ButtonAction>> inputList = new List<Dictionary<Key, ButtonAction>>();

    private void Start()
    {
        inputList = new List<Dictionary<Key, ButtonAction>>();

        // 한명이 하나의 리스트를 가진다.
        if (Gamepad.all.Count > 0)
        {
            // Each pad gets its own copy of the template, so presses on one pad never show up in
            // another pad's entries. The loop only counts pads.
            foreach (var n in Gamepad.all)
            {
                Dictionary<Key, ButtonAction> input = new Dictionary<Key, ButtonAction>(keyCodes);
                inputList.Add(input);
            }
        }
        else
        {
            // With no pad, the template itself is the single entry, so keyboard updates write
            // straight into keyCodes.
            inputList.Add(keyCodes);
        }

        isInit = true;
    }

    private void Update()
    {
        // This branch is re-checked every frame. A pad connected after a keyboard-only Start
        // writes into inputList[0]. If all pads vanish, the keyboard writes into the first pad's
        // dictionary.
        if (Gamepad.all.Count > 0)
        {
            PadUpdate();
        }
        else
        {
            KeyboardUpdate();
        }
    }

    private void PadUpdate()
    {
        // idx pairs the n-th pad in Gamepad.all with inputList[n].
        int idx = 0;
        foreach (var Pad in Gamepad.all)
        {
            // Pads beyond the count captured at Start are ignored.
            if (idx >= inputList.Count) return;

            Dictionary<Key, ButtonAction> dic = inputList[idx];

            // Walks every real key in enum order. Each case writes DOWN on a press edge or UP on a
            // release edge and otherwise leaves the entry alone. So DOWN or HOLD persists while
            // the button is held, and UP persists until it is read or the next press.
            for (Key i = Key.LS_Up; i < Key.Length; ++i)
            {
                switch (i)
                {
                    case Key.LS_Up:
                        // The press is tested first. If a button is pressed and released within
                        // one frame, only DOWN is recorded, and the entry stays DOWN or HOLD until
                        // the next release edge.
                        if (Pad.leftStick.up.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftStick.up.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.LS_Down:
                        if (Pad.leftStick.down.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftStick.down.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.LS_Left:
                        if (Pad.leftStick.left.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftStick.left.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.LS_Right:
                        if (Pad.leftStick.right.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftStick.right.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;

                    case Key.RS_Up:
                        if (Pad.rightStick.up.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightStick.up.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.RS_Down:
                        if (Pad.rightStick.down.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightStick.down.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.RS_Left:
                        if (Pad.rightStick.left.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightStick.left.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.RS_Right:
                        if (Pad.rightStick.right.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightStick.right.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;

                    case Key.Up:
                        if (Pad.dpad.up.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.dpad.up.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.Down:
                        if (Pad.dpad.down.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.dpad.down.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.Left:
                        if (Pad.dpad.left.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.dpad.left.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.Right:
                        if (Pad.dpad.right.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.dpad.right.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;

                    case Key.A:
                        if (Pad.aButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.aButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.B:
                        if (Pad.bButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.bButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.X:
                        if (Pad.xButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.xButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.Y:
                        if (Pad.yButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.yButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.L:
                        if (Pad.leftShoulder.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftShoulder.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.R:
                        if (Pad.rightShoulder.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightShoulder.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.ZL:
                        if (Pad.leftTrigger.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftTrigger.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.ZR:
                        if (Pad.rightTrigger.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightTrigger.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;

                    case Key.Select:
                        if (Pad.selectButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.selectButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.Start:
                        if (Pad.startButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.startButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.LS_Button:
                        if (Pad.leftStickButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.leftStickButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;
                    case Key.RS_Button:
                        if (Pad.rightStickButton.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                        else if (Pad.rightStickButton.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                        break;

                    case Key.Any:
                        // Any gathers edges and held state over every button-type control on this
                        // pad.
                        bool isAnyPressed = false, isAnyReleased = false, isAnyHeld = false;
                        foreach (var control in Pad.allControls)
                        {
                            // Controls that are not a ButtonControl, such as the stick vectors,
                            // give null from the as cast and are skipped.
                            ButtonControl button = control as ButtonControl;
                            if (button == null) continue;
                            isAnyPressed |= button.wasPressedThisFrame;
                            isAnyReleased |= button.wasReleasedThisFrame;
                            isAnyHeld |= button.isPressed;
                        }
                        // A new press anywhere wins. UP is written only when something was
                        // released and no button is still held. Example: holding A and B and then
                        // releasing A gives isAnyReleased true and isAnyHeld true, so the entry
                        // keeps its previous value.
                        if (isAnyPressed) dic[i] = ButtonAction.DOWN;
                        else if (isAnyReleased && !isAnyHeld) dic[i] = ButtonAction.UP;
                        break;
                }
            }

            ++idx;
        }
    }

    private void KeyboardUpdate()
    {
        // Keyboard.current is null when no keyboard is present, and then nothing is updated.
        Keyboard keyboard = Keyboard.current;
        if (keyboard == null) return;

        // The keyboard always feeds player 0.
        Dictionary<Key, ButtonAction> dic = inputList[0];

        // Keyboard layout: the arrows drive the left stick keys and numpad 8/2/4/6 the right stick
        // keys. PageUp/PageDown/Home/End drive the d-pad and A/S/X/Z the face buttons A/B/X/Y.
        // Q/W/E/R drive L/R/ZL/ZR, and 1 to 4 drive Select, Start, LS_Button and RS_Button.
        for (Key i = Key.LS_Up; i < Key.Length; ++i)
        {
            switch (i)
            {
                case Key.LS_Up:
                    if (keyboard.upArrowKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.upArrowKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.LS_Down:
                    if (keyboard.downArrowKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.downArrowKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.LS_Left:
                    if (keyboard.leftArrowKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.leftArrowKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.LS_Right:
                    if (keyboard.rightArrowKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.rightArrowKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;

                case Key.RS_Up:
                    if (keyboard.numpad8Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.numpad8Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.RS_Down:
                    if (keyboard.numpad2Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.numpad2Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.RS_Left:
                    if (keyboard.numpad4Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.numpad4Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.RS_Right:
                    if (keyboard.numpad6Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.numpad6Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;

                case Key.Up:
                    if (keyboard.pageUpKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.pageUpKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.Down:
                    if (keyboard.pageDownKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.pageDownKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.Left:
                    if (keyboard.homeKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.homeKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.Right:
                    if (keyboard.endKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.endKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;

                case Key.A:
                    if (keyboard.aKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.aKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.B:
                    if (keyboard.sKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.sKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.X:
                    if (keyboard.xKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.xKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.Y:
                    if (keyboard.zKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.zKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.L:
                    if (keyboard.qKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.qKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.R:
                    if (keyboard.wKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.wKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.ZL:
                    if (keyboard.eKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.eKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.ZR:
                    if (keyboard.rKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.rKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;

                case Key.Select:
                    if (keyboard.digit1Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.digit1Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.Start:
                    if (keyboard.digit2Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.digit2Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.LS_Button:
                    if (keyboard.digit3Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.digit3Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
                case Key.RS_Button:
                    if (keyboard.digit4Key.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.digit4Key.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;

                case Key.Any:
                    // Uses the edges of the keyboard's anyKey control directly instead of scanning
                    // each key as the pad branch does.
                    if (keyboard.anyKey.wasPressedThisFrame) dic[i] = ButtonAction.DOWN;
                    else if (keyboard.anyKey.wasReleasedThisFrame) dic[i] = ButtonAction.UP;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true once per press, because a DOWN entry is turned into HOLD as it is read. A
    /// second call in the same frame, from any script, returns false. Trace: pressing A makes
    /// Update write DOWN, and the first GetKeyDown(A) returns true and writes HOLD. Later calls
    /// return false until a release writes UP and a new press writes DOWN. A DOWN that nobody has
    /// read stays readable in later frames while the button is held.
    /// </summary>
    public bool GetKeyDown(Key key, int idx = 0)
    {
        if (!isInit) return false;

        // An idx outside inputList throws ArgumentOutOfRangeException. In keyboard-only play only
        // idx 0 exists.
        bool result = inputList[idx][key] == ButtonAction.DOWN;
        if (result) inputList[idx][key] = ButtonAction.HOLD;

        return result;
    }

    /// <summary>
    /// Consumes UP by resetting it to NONE, so only the first caller after a release sees true. An
    /// UP that is never read stays in place until the next press overwrites it with DOWN.
    /// </summary>
    public bool GetKeyUp(Key key, int idx = 0)
    {
        if (!isInit) return false;

        bool result = inputList[idx][key] == ButtonAction.UP;
        if (result) inputList[idx][key] = ButtonAction.NONE;

        return result;
    }

    /// <summary>
    /// Does not consume anything. Returns true from the press frame until a release edge writes UP,
    /// whether or not GetKeyDown has run.
    /// </summary>
    public bool GetKey(Key key, int idx = 0)
    {
        if (!isInit) return false;

        return inputList[idx][key] == ButtonAction.DOWN || inputList[idx][key] == ButtonAction.HOLD;
    }
}
