/*
 * Builds the boot, audio and opening objects at run time. BuildBootScene wires a LogoManager to a
 * logo video player, a raw-image screen and two extra images, and BuildOpeningScene does the same
 * for the opening video. BuildAudioManager creates a pool from an AudioObject prefab and forty BGM
 * assets with loop points. It then gives one object an AudioSource, a BGMPlayer and an
 * AudioManager, all fed the shared config, mixer and BGM channel from GameSetup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

public static partial class GameSetup
{
    /// <summary>起動シーン: ロゴ動画 (LogoManager)</summary>
    static void BuildBootScene()
    {
        // UI events on the canvas are delivered through this EventSystem.
        Node("EventSystem").AddComponent<EventSystem>();

        var canvas = UINode("Canvas");
        canvas.AddComponent<Canvas>();

        var logo = Node("LogoManager");
        // The VideoPlayer sits on the LogoManager object itself and takes the logo clip from
        // Resources.
        var video = logo.AddComponent<VideoPlayer>();
        video.clip = Resources.Load<VideoClip>("Movies/logo");
        var screen = Add<RawImage>("Screen", canvas.transform);
        var logo2 = Image("Logo2", canvas.transform, "logo2");
        // Alpha 0 leaves Logo2 invisible when the scene starts.
        logo2.color = new Color(1, 1, 1, 0);
        // Passing false creates the Loading image inactive.
        var loading = Image("Loading", canvas.transform, "loading", false);

        // Each chained SetField returns the same LogoManager, so every field is assigned on one
        // component.
        logo.AddComponent<LogoManager>()
            .SetField("videoPlayer", video)
            .SetField("screen", screen)
            .SetField("configData", ConfigData)
            .SetField("m_Logo2", logo2)
            .SetField("m_Loading", loading);
    }

    /// <summary>
    /// AudioManager (+BGMPlayer, 効果音のプール、ミキサー)。タイトルに置く (設定を読んだ後の Start でミキサーを合わせる)。
    /// Awake で DontDestroyOnLoad になり、二つ目は Singleton が消す
    /// </summary>
    static void BuildAudioManager()
    {
        // The pool keeps the prefab's AudioObject component, not the GameObject.
        var audioObject = SceneLoader.CreatePrefab("AudioObject", go => go.AddComponent<AudioObject>());
        var pool = Asset<AudioObjectPoolSO>("AudioObjectPool").SetField("prefab", audioObject.GetComponent<AudioObject>());

        // With BgmCount 40, the format "00" names the assets bgm_00 through bgm_39.
        var bgms = new BGMInfo[BgmCount];
        for (int i = 0; i < bgms.Length; i++)
        {
            // ループ区間 10秒~100秒 (曲は120秒のプレースホルダー)
            bgms[i] = Asset<BGMInfo>("bgm_" + i.ToString("00"));
            // 44100 * 10 = 441000, which is 10 s at 44100 samples per second.
            bgms[i].loopStartSamplePos = 44100 * 10;
            // 44100 * 100 = 4410000, which is 100 s at the same rate, so each loop section is 90 s
            // long.
            bgms[i].loopEndSamplePos = 44100 * 100;
        }

        var go = Node("AudioManager");
        // The BGMPlayer receives this AudioSource from the same object.
        var source = go.AddComponent<AudioSource>();
        go.AddComponent<BGMPlayer>()
            .SetField("bgms", bgms)
            .SetField("audioSource", source);
        // Each call to Asset creates a new instance, so these three audio configurations are not
        // shared with any other builder.
        go.AddComponent<AudioManager>()
            .SetField("pool", pool)
            .SetField("soundEffectConfiguration", Asset<AudioConfigurationSO>("SEConfiguration"))
            .SetField("voiceConfiguration", Asset<AudioConfigurationSO>("VoiceConfiguration"))
            .SetField("bgmConfiguration", Asset<AudioConfigurationSO>("BGMConfiguration"))
            .SetField("audioMixer", Mixer)
            .SetField("configData", ConfigData)
            .SetField("bgmChannel", BgmChannel)
            .SetField("soundEffects", SoundEffects());
    }

    /// <summary>BGM 番号の数 (Resources/BGMs/bgm_NN)</summary>
    const int BgmCount = 40;

    /// <summary>番号で鳴らす効果音 ("000" 形式の名前)</summary>
    static AudioClip[] SoundEffects()
    {
        // Index i holds the clip named with i padded to three digits (7 gives "007"), so clips 0
        // to 99 are addressed by their number.
        var clips = new AudioClip[100];
        for (int i = 0; i < clips.Length; i++) clips[i] = Clip(i.ToString("000"), 0.5f);
        return clips;
    }

    /// <summary>オープニング動画 (タイトルの上に追加で読み込む)</summary>
    static void BuildOpeningScene()
    {
        var canvas = UINode("OpeningCanvas");
        canvas.AddComponent<Canvas>();
        var go = Node("OpeningManager");
        var video = go.AddComponent<VideoPlayer>();
        video.clip = Resources.Load<VideoClip>("Movies/opening");
        // The Screen raw image is created under the opening canvas in the same call that assigns
        // it.
        go.AddComponent<OpeningManager>()
            .SetField("videoPlayer", video)
            .SetField("screen", Add<RawImage>("Screen", canvas.transform))
            .SetField("configData", ConfigData);
    }
}
