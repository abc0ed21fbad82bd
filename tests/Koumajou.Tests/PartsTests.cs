/*
 * Builds single components by hand, the way a scene or caller would set them up, and checks each
 * one alone: the AftertimeKey input table, RebindButton inside RebindWindow, Encryption,
 * CircularBuffer, FollowObject, MapUVAnimator, VoiceClipContainer and the BGM channel. Private
 * serialized fields are filled through SetField. Engine.Reset, Engine.Frame and Engine.Run step
 * frames without a running game. Only the BGM test needs a full TestGame, because it plays through
 * the game's AudioManager.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>Parts that nothing in the game creates: each built as a scene or caller would.</summary>
public class PartsTests
{
    /// <summary>
    /// Resets the engine and replaces every connected gamepad with exactly pads new ones, so pad
    /// indices 0 to pads-1 are known before the component is added.
    /// </summary>
    static AftertimeKey NewAftertimeKey(int pads)
    {
        Engine.Reset();
        foreach (var pad in Gamepad.all) InputSystem.RemoveDevice(pad);
        for (int i = 0; i < pads; i++) InputSystem.AddDevice<Gamepad>();
        return new GameObject("AftertimeKey").AddComponent<AftertimeKey>();
    }

    [Fact]
    public void AftertimeKey_Keyboard_ReportsEdgesOnce()
    {
        var keys = NewAftertimeKey(0);
        Keyboard.current.Press("z");
        Engine.Frame();
        // The keyboard's z key maps to AftertimeKey.Key.Y.
        Assert.True(keys.GetKey(AftertimeKey.Key.Y));
        Assert.True(keys.GetKeyDown(AftertimeKey.Key.Y));
        // A down edge is consumed by its first read: asking again in the same frame gives false.
        Assert.False(keys.GetKeyDown(AftertimeKey.Key.Y));
        Assert.True(keys.GetKey(AftertimeKey.Key.Y));     // still held after its press was read
        // Any reports a down edge of its own, even though Y's edge was already read.
        Assert.True(keys.GetKeyDown(AftertimeKey.Key.Any));
        Assert.False(keys.GetKeyDown(AftertimeKey.Key.A));

        Keyboard.current.Release("z");
        Engine.Frame();
        Assert.True(keys.GetKeyUp(AftertimeKey.Key.Y));
    }

    [Fact]
    public void AftertimeKey_TwoPads_KeepOneTablePerPad()
    {
        var keys = NewAftertimeKey(2);
        var pads = Gamepad.all;
        pads[1].Press("buttonSouth");
        pads[0].Press("dpad/up");
        Engine.Frame();
        // The optional second argument is the pad index: pad 1's south button counts as Key.A for
        // pad 1 only.
        Assert.True(keys.GetKeyDown(AftertimeKey.Key.A, 1));
        Assert.False(keys.GetKeyDown(AftertimeKey.Key.A, 0));
        Assert.True(keys.GetKeyDown(AftertimeKey.Key.Any, 1));
        Assert.True(keys.GetKey(AftertimeKey.Key.Up, 0));
        Assert.False(keys.GetKey(AftertimeKey.Key.Up, 1));

        pads[1].Release("buttonSouth");
        pads[0].Release("dpad/up");
        Engine.Frame();
        Assert.True(keys.GetKeyUp(AftertimeKey.Key.A, 1));
        Assert.True(keys.GetKeyUp(AftertimeKey.Key.Up, 0));
        // Any also reports the up edge, per pad.
        Assert.True(keys.GetKeyUp(AftertimeKey.Key.Any, 1));
        foreach (var pad in pads) InputSystem.RemoveDevice(pad);
    }

    [Fact]
    public void RebindButton_OnRebindWindow_ShowsAndRebindsJump()
    {
        Engine.Reset();
        // A fresh PlayerControls asset, so the rebind changes this instance's Jump action, which
        // is read back below.
        var jump = new PlayerControls().asset.FindAction("InGame/Jump");
        var window = GameSetup.Node("RebindWindow", null, false);
        var background = GameSetup.Node("Background", null, false);
        var overlay = GameSetup.Node("Overlay", window.transform, false);
        var overlayText = GameSetup.Add<Text>("Waiting", overlay.transform);
        var keyText = GameSetup.Add<Text>("Key", window.transform);
        var padIcon = GameSetup.Add<Image>("Pad", window.transform);
        var south = Sprite.Blank("buttonSouth");
        var button = GameSetup.Add<RebindButton>("Jump", window.transform)
            .SetField("inputActionRef", InputActionReference.Create(jump))
            .SetField("displayTextForKeyboard", keyText)
            .SetField("displayImageForGamepad", padIcon)
            .SetField("gamepadIcons", new RebindButton.GamepadIcons { buttonSouth = south })
            .SetField("overlay", overlay)
            .SetField("overlayText", overlayText);
        var rebindWindow = window.AddComponent<RebindWindow>().SetField("background", background);

        bool closed = false;
        // Open shows the window and its background and fills the key text and pad icon from the
        // action's current bindings; the callback runs on Close.
        rebindWindow.Open(() => closed = true);
        Assert.True(window.activeSelf && background.activeSelf);
        Assert.Equal("Z", keyText.text);
        Assert.Same(south, padIcon.sprite);

        button.StartRebindingOfKeyboard();
        Assert.True(overlay.activeSelf);
        Assert.Equal("Waiting for Button input...", overlayText.text);
        // The arrow press does not end the rebind, and only the x press is taken, so the binding
        // becomes X. Each key is held for 8 frames before release.
        foreach (var key in new[] { "upArrow", "x" })
        {
            Keyboard.current.Press(key);
            Engine.Run(8);
            Keyboard.current.Release(key);
        }
        Assert.False(overlay.activeSelf);
        Assert.Equal("X", keyText.text);
        Assert.Equal("<Keyboard>/x", jump.bindings[0].effectivePath);

        rebindWindow.Close();
        Assert.False(window.activeSelf || background.activeSelf);
        Assert.True(closed);
    }

    [Fact]
    public void Encryption_RoundTripsWithItsKeyOnly()
    {
        var secret = Encryption.Encrypt("stage=3 倒した", "koumajou");
        Assert.NotEqual("stage=3 倒した", secret);
        Assert.Equal("stage=3 倒した", Encryption.Decrypt(secret, "koumajou"));
        // Decrypting with a different key throws CryptographicException.
        Assert.Throws<CryptographicException>(() => Encryption.Decrypt(secret, "scarlet"));
    }

    [Fact]
    public void CircularBuffer_ShrinksToItsNewestInOrder()
    {
        var buffer = new CircularBuffer<int>(3);
        for (int i = 1; i <= 4; i++) buffer.PushBack(i);    // 2 3 4, oldest first
        // Shrinking from 3 to 2 drops the oldest remaining value, 2, and leaves 3 then 4.
        buffer.Resize(2, 0);
        Assert.Equal((3, 4), (buffer[0], buffer[1]));
    }

    [Fact]
    public void FollowObject_KeepsTargetPlusOffset()
    {
        Engine.Reset();
        var target = new GameObject("Sakuya").transform;
        var follower = new GameObject("Effect").AddComponent<FollowObject>();
        follower.SetTarget(target, new Vector3(0, 2, 0));
        target.position = new Vector3(5, 1, 0);
        Engine.Frame();
        // Target plus offset after one frame: (5, 1, 0) + (0, 2, 0) = (5, 3, 0).
        Assert.Equal(new Vector3(5, 3, 0), follower.transform.position);
    }

    [Fact]
    public void MapUVAnimator_ScrollsItsOwnMaterialEachFixedStep()
    {
        Engine.Reset();
        var water = GameSetup.Node("Water", null, false);
        var renderer = water.AddComponent<MeshRenderer>();
        var shared = new Material();
        renderer.material = shared;
        water.AddComponent<MapUVAnimator>().SetField("mapUVAnimations",
            new[] { new MapUVAnimator.MapUVAnimation { meshRenderer = renderer, offsetChangePerTick = new Vector2(0.5f, 0) } });
        // The object is built inactive, so the animation list is set before the component becomes
        // active.
        water.SetActive(true);
        Engine.Run(2);
        Assert.NotSame(shared, renderer.material);
        // Two fixed steps at 0.5 a tick give an x offset of 1. Reading renderer.material gives a
        // per-renderer instance, so the shared material's offset stays zero.
        Assert.Equal(new Vector4(1, 0, 0, 0), renderer.material.GetVector("_Offset"));
        Assert.Equal(default, shared.GetVector("_Offset"));
    }

    [Fact]
    public void VoiceClipContainer_FillsFromKeyAndValueLists()
    {
        var voices = ScriptableObject.CreateInstance<VoiceClipContainer>()
            .SetField("voiceDictionary.keys", new[] { 101, 102 })
            .SetField("voiceDictionary.values", new[] { GameSetup.Clip("v101"), GameSetup.Clip("v102") });
        // Calling OnAfterDeserialize by hand fills the dictionary from the two parallel lists,
        // pairing key i with value i.
        voices.voiceDictionary.OnAfterDeserialize();
        Assert.Equal(2, voices.voiceDictionary.Count);
        Assert.Equal("v102", voices.voiceDictionary[102].name);
    }

    [Fact]
    public void BgmChannel_DrivesTheGamesAudioManager()
    {
        using var game = new TestGame();
        // Gets past boot and into the title, so AudioManager exists.
        game.Run("wait 700", "press x", "wait 30");
        var bgm = GameSetup.BgmChannel;
        bgm.Play(1);
        Assert.Contains("(BGM 1)", game.Screen);
        Assert.Equal(1, bgm.GetPlayingID());
        float volume = bgm.GetVolume();
        Assert.True(volume > 0);

        // The volume falls over frames toward 0: after 10 frames it is only checked to be lower
        // than before.
        bgm.ChangeVolume(0);
        game.Run("wait 10");
        Assert.True(bgm.GetVolume() < volume);
        bgm.Pause();
        // While paused, GetPlayingID reports -1; UnPause restores id 1.
        Assert.Equal(-1, bgm.GetPlayingID());
        bgm.UnPause();
        Assert.Equal(1, bgm.GetPlayingID());
        bgm.Stop();
        Assert.DoesNotContain("(BGM", game.Screen);

        // a looping sound effect with no owner (the parameter's default) plays on
        AudioManager.Instance.PlaySoundEffect(new SEInfo { clip = GameSetup.Clip("se_loop") }, true);
        game.Run("wait 10");
        Assert.Contains("sound: se_loop", game.Screen);
    }
}
