using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シナリオの再生を行うマネージャー。
/// 各種スクリプトへの命令、シナリオ台本への対応がメイン。
/// 
/// 先頭の文字列でスクリプトの種類を判別する。
/// ","の後がスクリプトの設定値になる。
/// 
/// img,[表示順番(←奥), 画像名.png, x, y, rot]
/// wait,[待機時間(60で1秒)]
/// mcr,[表示順番, マクロ名, frame数]
/// play_scnvoice,[ボイスファイル名, CH_ID]
/// imgdelete,[表示順番]
/// playbgm,[BGM_ID, Volume(0~1)]
/// stopbgm,[FadeOut?(1:Y/0:N)]
/// playsound,[SE_ID, CH_ID]
/// end
/// </summary>
public class ScenarioManager : MonoBehaviour
{
    public CameraManager m_Camera;

    public event Action OnClose;

    [Header("ConfigData")]
    [SerializeField]
    private ConfigData configData;

    [SerializeField] private KeyConfigManager configManager;

    [Header("ScenarioData")]
    [SerializeField]
    private TextAsset[] textAssets;

    [SerializeField]
    private TextAsset[] ScenarioScript;

    [Header("Sprites")]
    [SerializeField]
    private List<Sprite> allSprites;

    [SerializeField] private Image curtain;

    [Header("Voices")]
    [SerializeField]
    private List<AudioClip> voices;

    [Header("Macros")]
    [SerializeField]
    private MacroSO[] macros;

    [Header("Events")]
    [SerializeField]
    private BoolEventChannelSO playerInvisibleEventChannel;

    [SerializeField]
    private BoolEventChannelSO lockPlayerControlEventChannel;

    [SerializeField]
    private InGameInterfaceEventChannelSO inGameInterfaceEventChannel;

    [SerializeField]
    private JumpPointEventChannelSO jumpMapEventChannel;

    [Header("Scripts")]
    [SerializeField]
    private SetText m_SpeakerText;

    [SerializeField]
    private SetText m_ScriptText;

    [Header("StageName")]
    [SerializeField]
    private SetText m_StageNameText;

    [SerializeField]
    private SetText m_StageNameText2;

    [Header("Ending")]
    [SerializeField]
    private GameObject m_EndingGuide;

    [SerializeField]
    private GameObject m_EndingLogo;

    /// <summary>
    /// 現在再生ファイル。
    /// </summary>
    private TextAsset loadedScenarioData;

    private TextAsset loadedScenarioScript;

    /// <summary>
    /// 前回再生ファイルの番号。
    /// </summary>
    private int prevScenarioID = -1;

    /// <summary>
    /// 実行する命令セットのIterator。
    /// </summary>
    private IEnumerator<string> commandEnumerator;

    private List<ScenarioImage> activatedScenarioImages = new List<ScenarioImage>();

    /// <summary>
    /// シナリオ中にプレイヤー側からスキップできるかどうか
    /// </summary>
    private bool isSkippable = false;

    /// <summary>
    /// ステージ管理インスタンス。StageObjectの管理の為に利用。
    /// </summary>
    private StageManager stageManager;

    /// <summary>
    /// 実行一時停止中の判定。
    /// </summary>
    private bool isPaused;

    private bool isFinished;

    private PlayerControls playerControls;

    private bool _log = false;

    // シナリオスクリプトの読み込み
    #region script reading

    private int m_ScriptIndex = 0;
    private List<string[]> m_ScriptData;

    private bool ignoreScenario = false;

    private Coroutine fadeCo;

    #endregion

    #region unity api

    private void Awake()
    {
        playerControls = new PlayerControls();
        stageManager = FindFirstObjectByType<StageManager>();
    }


    private void OnEnable()
    {
        playerControls.Enable();

        Singleton<FPSManager>.Instance.IsEnabled = false;

        curtain.color = Color.clear;
    }


    private void OnDisable()
    {
        playerControls.Disable();

        if (FindFirstObjectByType<FPSManager>() != null)
        {
            Singleton<FPSManager>.Instance.IsEnabled = true;
        }

        OnClose?.Invoke();
    }


    private void Update()
    {
        if (isFinished) return;

        if (Singleton<InputManager>.Instance.WasPerformedScenarioNext(playerControls))
        {
            //シナリオポーズ中に入力・解除
            if (isPaused)
            {
                isPaused = false;

                StartCoroutine(ExecuteCommand());
            }
        }

        if (Singleton<InputManager>.Instance.WasPerformedScenarioSkip(playerControls) && isSkippable)
        {

            isPaused = false;
            Singleton<InputManager>.Instance.PlayLock(false);
            Singleton<AudioManager>.Instance.StopVoice();
            m_SpeakerText.PrintText("");
            m_ScriptText.PrintText("");
            m_StageNameText.PrintText("");
            m_StageNameText2.PrintText("");

            StopAllCoroutines();

            StartCoroutine(ExecuteSpecificCommnadForSkip());
        }
    }
    #endregion



    #region loadScenario, ctl api
    /// <summary>
    /// 会話文をスクリプトIDを除いて文章だけに加工
    /// </summary>
    /// <param name="original"></param>
    /// <returns></returns>
    private static string ReplaceScript(string original)
    {
        if (original.Length >= 2 && original[0] == '\"')
        {
            original = original.Substring(1, original.Length - 2);
        }

        if (original.Contains("┒"))
        {
            original = original.Replace("┒", ",");
        }

        if (original.Contains("┚"))
        {
            original = original.Replace("┚", "\"");
        }

        return original;
    }

    public void ResetPrevScenario()
    {
        prevScenarioID = -1;
    }

    /// <summary>
    /// シナリオファイルとスクリプトファイルをロードする
    /// </summary>
    /// <param name="scenarioId">再生したいシナリオの番号。</param>
    /// <param name="isReplay">同じIDのシナリオの再生を許可するか。</param>
    public void Load(int scenarioId, bool isReplay = false)
    {
        //再生済みのデータの再再生を防ぐ。isReplayでリプレイ再生を許可可能。
        if (scenarioId == prevScenarioID || scenarioId == 0)
        {
            return;
        }

        FinishScenario();

        // TextAssetのArrayから再生したいシナリオのファイルを選び出す。
        loadedScenarioData = textAssets.Where(e => e.name == scenarioId.ToString()).FirstOrDefault();

        // スクリプト読み込みここから
        loadedScenarioScript = ScenarioScript.Where(e => e.name == scenarioId.ToString()).FirstOrDefault();
        if (loadedScenarioScript != null)
        {
            m_ScriptData = new List<string[]>();
            string[] lines = loadedScenarioScript.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                var row = line.Split(','); // CSVは「,」で区切る

                string charName = row[0];
                string script = ReplaceScript(row[configData.language + 1]);
                if (string.IsNullOrEmpty(script))
                {
                    script = ReplaceScript(row[1]);
                    if (string.IsNullOrEmpty(script))
                    {
                        script = ReplaceScript(row[2]);
                    }
                }
                m_ScriptData.Add(new string[] { charName, script });
            }
        }

        if (isReplay)
        {
            prevScenarioID = scenarioId;
        }
        else
        {
            prevScenarioID = -1;
        }
    }

    /// <summary>
    /// ロードされているシナリオを返します
    /// </summary>
    public string GetLoadedScenario()
    {
        if (loadedScenarioData == null)
        {
            return null;
        }

        return loadedScenarioData.name;
    }

    public void SetIgnoreScenario()
    {
        ignoreScenario = true;
    }

    /// <summary>
    /// ロードしたシナリオを再生。
    /// </summary>
    public bool Play()
    {
        if (loadedScenarioData == null)
        {
            return false;
        }

        Debug.Log("<color=yellow>Play Start = " + loadedScenarioData.name + "</color>");
        isFinished = false;
        gameObject.SetActive(true);
        ResourcesLoad(GetCommandLines(loadedScenarioData));
        commandEnumerator = GetCommandLines(loadedScenarioData);
        StartCoroutine(ExecuteCommand());
        return true;
    }

    /// <summary>
    /// シナリオを止める。
    /// </summary>
    public void FinishScenario()
    {
        isFinished = true;
        ignoreScenario = false;

        isPaused = false;

        isSkippable = false;
        if (m_Camera != null) m_Camera.ResetTarget();

        lockPlayerControlEventChannel.RiseEvent(false);

        Singleton<InputManager>.Instance.PlayLock(false);
        Singleton<InputManager>.Instance.InputLock(false);

        m_ScriptIndex = 0;
        loadedScenarioData = null;
        m_ScriptData = null;

        m_EndingGuide.SetActive(false);
        m_EndingLogo.SetActive(false);
        m_EndingGuide.transform.parent = transform;
        m_EndingLogo.transform.parent = transform;

        foreach (var scenarioImage in activatedScenarioImages)
        {
            scenarioImage.Disable();
            Destroy(scenarioImage.gameObject);
        }

        activatedScenarioImages.Clear();


        gameObject.SetActive(false);
    }

    /// <summary>
    /// シナリオが使っているリソースをあらかじめ一通り読み込んでおく。
    /// </summary>
    private void ResourcesLoad(IEnumerator<string> commandEnumerator)
    {
        allSprites = new List<Sprite>();
        voices = new List<AudioClip>();

        while (commandEnumerator.MoveNext())
        {
            string[] commandBlocks = commandEnumerator.Current.Split(',');
            Util.ResizeArray(ref commandBlocks, 15, "0");

            switch (commandBlocks[0])
            {
                case "img":
                    int orderIndex = int.Parse(commandBlocks[1]);

                    if (orderIndex == 20 && commandBlocks[2] != "s_name11.png") continue;
                    if ((orderIndex == 22 && commandBlocks[2] != "white_01.png" && commandBlocks[2] != "black.png") || orderIndex == 23) continue;

                    if (commandBlocks[2] == "ending_roll.png")
                    {
                        //エンディングロール文の言語判定。
                        if (configData.language == (int)ConfigData.Language.Jp)
                        {
                            commandBlocks[2] = "ending_roll_jp.png";
                        }
                        else
                        {
                            commandBlocks[2] = "ending_roll_en.png";
                        }
                    }

                    if (commandBlocks[2] == "ending_roll_EX.png")
                    {
                        if (configData.language == (int)ConfigData.Language.Jp)
                        {
                            commandBlocks[2] = "ending_roll_EX_jp.png";
                        }
                        else
                        {
                            commandBlocks[2] = "ending_roll_EX_en.png";
                        }
                    }

                    if (commandBlocks[2] == "result.png" && transform.parent.GetComponent<GameManager>().m_isBossRush)
                    {
                        commandBlocks[2] = "result_bossrush.png";
                    }

                    string spriteName = commandBlocks[2].Split('.')[0];


                    //シナリオの途中でKB/Stick切り替え時に表示する画像。
                    if (orderIndex == 30)
                    {
                        allSprites.Add(Resources.Load<Sprite>("ScenarioSprites/" + spriteName + "_PC"));
                        allSprites.Add(Resources.Load<Sprite>("ScenarioSprites/" + spriteName + "_PS5"));
                    }

                    Sprite sprite = Resources.Load<Sprite>("ScenarioSprites/" + spriteName);
                    if (sprite == null)
                    {
#if DEVELOP || _DEBUG
                        Debug.Log(commandEnumerator.Current);
#endif
                        continue;
                    }

                    allSprites.Add(sprite);
                    break;
                case "wait":
                    break;
                case "pause":
                    break;
                case "play_scnvoice":
                    //拡張子なしのファイル名
                    string fileName = Path.GetFileNameWithoutExtension(commandBlocks[1]);
                    var voiceclip = Resources.Load<AudioClip>("ScenarioVoices/" + fileName);
                    voices.Add(voiceclip);
                    break;
                case "end":
                    break;
            }
        }
    }

    /// <summary>
    /// 各種命令を実行。
    /// 再生が終了するまでループする。
    /// </summary>
    IEnumerator ExecuteCommand()
    {
        while (commandEnumerator.MoveNext())
        {
            string command = commandEnumerator.Current;
            string[] commandBlocks = command.Split(',');
            Util.ResizeArray(ref commandBlocks, 15, "0");

            switch (commandBlocks[0])
            {
                //既定値ブロック
                case "wait":
                    int frame = int.Parse(commandBlocks[1]);

                    yield return new WaitForSeconds(frame / 60f);

                    yield return null;

                    break;

                case "pause":
                    isPaused = true;

                    yield break;


                //シナリオの終了宣言
                case "end":
                    m_SpeakerText.PrintText("");
                    m_ScriptText.PrintText("");
                    m_StageNameText.PrintText("");
                    m_StageNameText2.PrintText("");

                    FinishScenario();

                    yield break;


                //画像の表示  表示順番,画像名,x,y,rotを指定
                case "img":
                    int orderIndex = int.Parse(commandBlocks[1]);

                    Vector3 pos = new Vector3(float.Parse(commandBlocks[3]), -float.Parse(commandBlocks[4]), float.Parse(commandBlocks[5]));

                    ScenarioImage scenarioImage = GetScenarioImage(orderIndex);

                    if (commandBlocks[6] != "0")
                    {
                        MacroSO macro = macros.Where(e => e.name == commandBlocks[8]).FirstOrDefault();
                        scenarioImage.Initialzie(macro, int.Parse(commandBlocks[7]),
                            int.Parse(commandBlocks[9]));
                    }
                    else
                    {
                        scenarioImage.Initialzie(null, -1, -1);
                    }

                    if (orderIndex == 20 && commandBlocks[2] != "s_name11.png")
                    {
                        if (m_ScriptData.Count <= m_ScriptIndex)
                        {
                            break;
                        }

                        //画像。会話時の文を表示するのに使われている。
                        m_SpeakerText.PrintText(TextManager.Category.Character, m_ScriptData[m_ScriptIndex][0]);
                        m_ScriptText.PrintText(m_ScriptData[m_ScriptIndex][1]);

                        m_ScriptIndex++;
                        break;
                    }

                    if (orderIndex == 22 && commandBlocks[2] != "white_01.png" && commandBlocks[2] != "black.png")
                    {
                        //画像。画像名から自動でテキストリソースを取りに行くように変更。
                        StartCoroutine(SetStageNameA(m_StageNameText, TextManager.Category.StageName, "NAME_" + commandBlocks[2].Substring(6, 2)));
                        break;
                    }

                    if (orderIndex == 23)
                    {
                        StartCoroutine(SetStageNameB(m_StageNameText2, TextManager.Category.StageName, "NAME_" + commandBlocks[2].Substring(6, 2)));
                        break;
                    }
                    if (commandBlocks[2] == "ending_roll.png")
                    {
                        //エンディングロール文の言語判定。
                        if (configData.language == (int)ConfigData.Language.Jp)
                        {
                            commandBlocks[2] = "ending_roll_jp.png";
                        }
                        else
                        {
                            commandBlocks[2] = "ending_roll_en.png";
                        }
                    }

                    if (commandBlocks[2] == "ending_roll_EX.png")
                    {
                        if (configData.language == (int)ConfigData.Language.Jp)
                        {
                            commandBlocks[2] = "ending_roll_EX_jp.png";
                        }
                        else
                        {
                            commandBlocks[2] = "ending_roll_EX_en.png";
                        }
                    }

                    if (commandBlocks[2] == "result.png" && transform.parent.GetComponent<GameManager>().m_isBossRush)
                    {
                        commandBlocks[2] = "result_bossrush.png";
                    }

                    pos += Vector3.right * 26.6f;
                    scenarioImage.SetPos(pos);

                    string spriteName = commandBlocks[2].Split('.')[0];
                    if (orderIndex == 30)
                    {
                        if (configManager.IsGamePad)
                        {
                            spriteName = spriteName + "_PS5";
                        }
                        else
                        {
                            spriteName = spriteName + "_PC";
                        }
                    }

                    Sprite sprite = allSprites.Where(e => e.name == spriteName).FirstOrDefault();
                    if (sprite == null)
                    {
#if DEVELOP || _DEBUG
                        Debug.Log(command);
#endif
                        break;
                    }

                    Image img = scenarioImage.Load(sprite);
                    if (img.rectTransform.sizeDelta.x == 2400 && commandBlocks[2].Contains("ch0"))
                    {
                        img.rectTransform.sizeDelta = new Vector2(1200, 600);
                    }
                    if (commandBlocks[2] == "cinema.png")
                    {
                        img.rectTransform.sizeDelta = new Vector2(1000, 128);

                        pos += Vector3.left * 26.6f;
                        scenarioImage.SetPos(pos);
                    }

                    if (commandBlocks[2] == "result.png" || commandBlocks[2] == "result_bossrush.png")
                    {
                        img.rectTransform.sizeDelta = new Vector2(800, 480);
                    }

                    if (commandBlocks[2] == "ED_08.png" || commandBlocks[2] == "EDEX_03.png")
                    {
                        ConfigKey key = m_EndingGuide.GetComponent<ConfigKey>();
                        key.Init(configManager.IsGamePad, false);

                        if (configManager.IsGamePad)
                        {
                            key.ChangeImage(configManager.GetKeyImg(playerControls.Scenario.Next.bindings[1].path));
                        }

                        m_EndingGuide.SetActive(true);
                        m_EndingLogo.SetActive(true);

                        m_EndingGuide.transform.parent = img.transform;
                        m_EndingLogo.transform.parent = img.transform;

                        m_EndingGuide.transform.localPosition = new Vector3(500, -456, 0);
                        m_EndingGuide.transform.localScale = Vector3.one;

                        m_EndingLogo.transform.localPosition = new Vector3(220, -110, 0);
                        m_EndingLogo.transform.localScale = Vector3.one * 0.45f;
                    }

                    break;

                //画像の削除   表示順番を数字で指定
                case "imgdelete":
                    int imgIndex = int.Parse(commandBlocks[1]);
                    ScenarioImage deleteScenarioImage = GetScenarioImage(imgIndex);
                    deleteScenarioImage.Disable();
                    activatedScenarioImages.Remove(deleteScenarioImage);
                    Destroy(deleteScenarioImage.gameObject);

                    m_SpeakerText.PrintText("");
                    m_ScriptText.PrintText("");
                    m_StageNameText.PrintText("");
                    m_StageNameText2.PrintText("");
                    break;

                //画像のすべて削除
                case "imgdelete_all":
                    foreach (var e in activatedScenarioImages)
                    {
                        e.Disable();
                        Destroy(e.gameObject);
                    }

                    activatedScenarioImages.Clear();

                    m_SpeakerText.PrintText("");
                    m_ScriptText.PrintText("");
                    m_StageNameText.PrintText("");
                    m_StageNameText2.PrintText("");
                    break;

                //BGMの再生   曲IDと音量を指定
                case "playbgm":
                    int bgmId = int.Parse(commandBlocks[1]);

                    if (bgmId != Singleton<AudioManager>.Instance.GetPlayingBgmID())
                    {
                        Singleton<AudioManager>.Instance.PlayBGM(bgmId, float.Parse(commandBlocks[2]));
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.ChangeBgmVolume(float.Parse(commandBlocks[2]));
                    }
                    break;

                //BGMの停止   1(Y)|0(N)を指定
                case "stopbgm":
                    if (int.Parse(commandBlocks[1]) == 1)
                    {
                        Singleton<AudioManager>.Instance.ChangeBgmVolume(0f);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.StopBgm();
                    }
                    break;

                //SEの再生   SE/CHへの指定
                case "playsound":
                    int soundId = int.Parse(commandBlocks[1].Split('.')[0]);
                    int soundChannelId = int.Parse(commandBlocks[2]);
                    Singleton<AudioManager>.Instance.PlaySoundEffect(soundId);
                    break;

                //ボイスの再生
                case "play_scnvoice":
                    //拡張子なしのファイル名
                    string fileName = Path.GetFileNameWithoutExtension(commandBlocks[1]);
                    AudioClip voiceClip = voices.Where(voice => voice.name == fileName).FirstOrDefault();
                    int voiceChannelId = int.Parse(commandBlocks[2]);

                    Singleton<AudioManager>.Instance.PlayVoice(voiceClip);
                    break;

                //ステージオブジェクトのモーション指定
                case "motionjump_target":
                    if (loadedScenarioData.name == "90" || loadedScenarioData.name == "190")
                    {
                        if (commandBlocks[1] == "2" || commandBlocks[2] == "1")
                        {
                            stageManager.Block("mp09002", false);
                            stageManager.Block("mp09006_1", false);
                        }
                    }
                    stageManager.GetKoumajouObject(int.Parse(commandBlocks[1])).SetMotion(int.Parse(commandBlocks[2]));
                    break;

                //操作許可。
                case "player_control_on":
                    Singleton<InputManager>.Instance.PlayLock(false);
                    lockPlayerControlEventChannel.RiseEvent(false);
                    break;

                //操作制限。
                case "player_control_off":
                    Singleton<InputManager>.Instance.PlayLock(true);
                    lockPlayerControlEventChannel.RiseEvent(true);
                    break;

                //場所の移動。
                case "jump_map":
                    JumpMap(commandBlocks);
                    break;

                //マクロ。
                case "mcr":
                    int o_id = int.Parse(commandBlocks[1]);

                    if (o_id == 20 && commandBlocks[2] == "mcr006")
                    {
                        m_SpeakerText.PrintText("");
                        m_ScriptText.PrintText("");
                        break;
                    }
                    ScenarioImage macroScenarioImage = GetScenarioImage(o_id);
                    MacroSO selectedMacro = macros
                        .Where(e => e.name == commandBlocks[2])
                        .FirstOrDefault();

                    macroScenarioImage.Initialzie(selectedMacro, -1, int.Parse(commandBlocks[3]));

                    break;

                // カメラの対象を設定、解除するときも使う。
                case "camerafocus":
                    bool isTargeting = commandBlocks[1] != "0";
                    if (!isTargeting)
                    {
                        m_Camera.ResetTarget();
                    }
                    else
                    {
                        int koumajoIndex = int.Parse(commandBlocks[2]);
                        m_Camera.ChangeTarget(stageManager.GetKoumajouObject(koumajoIndex).transform);
                    }
                    break;

                // 透明化
                case "player_invisible":
                    bool invisible = commandBlocks[1] != "0";
                    playerInvisibleEventChannel.RiseEvent(invisible);
                    break;

                // ゲームのHUDの表示切替
                case "interface_invisible":
                    bool invisibleHUD = commandBlocks[1] != "0";
                    inGameInterfaceEventChannel.SetActivate(!invisibleHUD);
                    break;

                //シナリオのスキップ可能設定
                case "skip_enable":
                    SetSkippableCondition(commandBlocks[1]);

                    if (commandBlocks[1] == "1" && ignoreScenario)
                    {
                        ignoreScenario = false;
                        isPaused = false;
                        Singleton<InputManager>.Instance.PlayLock(false);
                        Singleton<AudioManager>.Instance.StopVoice();
                        m_SpeakerText.PrintText("");
                        m_ScriptText.PrintText("");
                        m_StageNameText.PrintText("");
                        m_StageNameText2.PrintText("");

                        StopAllCoroutines();

                        StartCoroutine(ExecuteSpecificCommnadForSkip());
                    }
                    break;
            }

            yield return new WaitUntil(() => !isPaused);
        }
    }

    /// <summary>
    /// シナリオスキップされたとき特定コマンドのみ動作させるコルーチン
    /// </summary> 
    IEnumerator ExecuteSpecificCommnadForSkip()
    {
        while (commandEnumerator.MoveNext())
        {
            string command = commandEnumerator.Current;
            string[] commandBlocks = command.Split(',');
            Util.ResizeArray(ref commandBlocks, 15, "0");

            switch (commandBlocks[0])
            {
                //BGMの再生
                case "playbgm":
                    int bgmId = System.Int32.Parse(commandBlocks[1]);

                    if (bgmId != Singleton<AudioManager>.Instance.GetPlayingBgmID())
                    {
                        Singleton<AudioManager>.Instance.PlayBGM(bgmId, float.Parse(commandBlocks[2]));
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.ChangeBgmVolume(float.Parse(commandBlocks[2]));
                    }
                    break;

                case "end":
                    FinishScenario();
                    yield break;

                case "jump_map":
                    JumpMap(commandBlocks);
                    FinishScenario();
                    yield break;

                case "skip_enable":
                    SetSkippableCondition(commandBlocks[1]);
                    StartCoroutine(ExecuteCommand());
                    yield break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// シナリオ中にスキップ可能かを決定する命令
    /// </summary>
    private void SetSkippableCondition(string command)
    {
        isSkippable = command != "0";
        isPaused = false;
    }

    /// <summary>
    /// MapJumpへ移動する命令
    /// </summary>
    private void JumpMap(string[] commandBlocks)
    {
        if (m_Camera != null)
        {
            m_Camera.IsLocking = true;
        }

        JumpPoint point = new JumpPoint();
        point.mapName = commandBlocks[1];
        point.pos.x = float.Parse(commandBlocks[2]) / 10;
        point.pos.y = float.Parse(commandBlocks[3]) / 10;
        point.pos.z = float.Parse(commandBlocks[4]) / 10;
        point.cameraPos.x = float.Parse(commandBlocks[11]) / 10;
        point.cameraPos.y = float.Parse(commandBlocks[12]) / 10;
        point.cameraPos.z = float.Parse(commandBlocks[13]) / 10;
        point.playerFacing = (PlayerFacing)(int.Parse(commandBlocks[14]) - 1);

        jumpMapEventChannel.RiseEvent(point);
    }

    private ScenarioImage CreateScenarioImage(int orderIndex)
    {
        GameObject imgObject = new GameObject(string.Format("Scenario Image_{0}", orderIndex), typeof(RectTransform));
        imgObject.SetActive(false);

        ScenarioImage scenarioImage = imgObject.AddComponent<ScenarioImage>();

        scenarioImage.RectTransform.anchorMin = Vector2.up;
        scenarioImage.RectTransform.anchorMax = Vector2.up;
        scenarioImage.RectTransform.pivot = Vector2.up;
        scenarioImage.OrderIndex = orderIndex;

        imgObject.transform.SetParent(transform);

        return scenarioImage;
    }

    private ScenarioImage GetScenarioImage(int index)
    {
        ScenarioImage activatedScenarioImage =
            activatedScenarioImages.Find(e => e.OrderIndex == index);

        if (activatedScenarioImage != null)
        {
            return activatedScenarioImage;
        }

        ScenarioImage scenarioImage = CreateScenarioImage(index);

        bool didInsert = false;
        for (int i = 0; i < activatedScenarioImages.Count; i++)
        {
            if (activatedScenarioImages[i].OrderIndex > scenarioImage.OrderIndex)
            {
                activatedScenarioImages.Insert(i, scenarioImage);
                didInsert = true;
                break;
            }
        }

        if (!didInsert)
        {
            activatedScenarioImages.Add(scenarioImage);
        }

        for (int i = 0; i < activatedScenarioImages.Count; i++)
        {
            activatedScenarioImages[i].RectTransform.SetSiblingIndex(i);
        }

        return scenarioImage;
    }

    #endregion

    /// <summary>
    /// 関数を都度実行して、falseが返された時に修了。
    /// </summary>
    IEnumerator ExcuteFixedUpdate(Func<bool> function)
    {
        while (true)
        {
            if (!function.Invoke())
            {
                yield break;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// '\r\n'区切りで命令群を読み込む。'//'の後は改行までの間をコメントとして扱う。
    /// </summary>
    IEnumerator<string> GetCommandLines(TextAsset scenarioData)
    {
        //再生されているシナリオ内にスキップ命令が記載されていないシナリオは
        //スキップ不可能になったと判定し、暗幕を消去する
        if (!scenarioData.text.Contains("skip_enable"))
        {
            curtain.color = Color.clear;
        }

        //前後の余計な改行、文字、文字列を消去して有効な命令だけを抽出する。
        return scenarioData.text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
            .Select((line) => line.Trim())
            .Select((line) => RemoveComment(line))
            .Select((line) => line.Replace("\t", ""))
            .Where((line) => !string.IsNullOrWhiteSpace(line) || !string.IsNullOrEmpty(line))
            .GetEnumerator();
    }

    private string RemoveComment(string line)
    {
        int commentIndex = line.IndexOf("//");

        if (commentIndex == 0)
        {
            return "";
        }

        if (commentIndex == -1)
        {
            return line;
        }

        return line.Substring(0, commentIndex);
    }

    #region UI hack

    private IEnumerator SetStageNameA(SetText text, TextManager.Category category, string key)
    {
        yield return new WaitForSeconds(0.02f);
        TextMeshProUGUI TextUI = text.gameObject.GetComponent<TextMeshProUGUI>();
        Color startColor = TextUI.color;
        TextUI.color -= new Color(0, 0, 0, 1);
        Transform TextTransform = text.transform;
        Vector3 startPos = TextTransform.localPosition;
        TextTransform.localPosition += new Vector3(-20, 0);
        text.PrintText(category, key);
        int count = 0;
        while (count != 20)
        {
            count += 1;
            TextUI.color += new Color(0, 0, 0, 0.06f);
            TextTransform.localPosition += new Vector3(1, 0);

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1);

        while (count != 0)
        {
            count -= 1;
            TextUI.color -= new Color(0, 0, 0, 0.06f);
            TextTransform.localPosition += new Vector3(1, 0);

            yield return new WaitForFixedUpdate();
        }
        TextUI.color = startColor;
        TextTransform.localPosition = startPos;
        text.PrintText("");
    }

    private IEnumerator SetStageNameB(SetText text, TextManager.Category category, string key)
    {
        yield return new WaitForSeconds(0.02f);
        TextMeshProUGUI TextUI = text.gameObject.GetComponent<TextMeshProUGUI>();
        Color startColor = TextUI.color;
        TextUI.color -= new Color(0, 0, 0, 1);
        Transform TextTransform = text.transform;
        Vector3 startPos = TextTransform.localPosition;
        TextTransform.localPosition += new Vector3(20, 0);
        text.PrintText(category, key);
        int count = 0;

        while (count != 20)
        {
            count += 1;
            TextUI.color += new Color(0, 0, 0, 0.06f);
            TextTransform.localPosition += new Vector3(-1, 0);

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1);

        while (count != 0)
        {
            count -= 1;
            TextUI.color -= new Color(0, 0, 0, 0.06f);
            TextTransform.localPosition += new Vector3(-1, 0);

            yield return new WaitForFixedUpdate();
        }
        TextUI.color = startColor;
        TextTransform.localPosition = startPos;
        text.PrintText("");
    }

    public void SetCurtainColor(float speed = 2f, float alpha = 0.85f)
    {
        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
            fadeCo = null;
        }

        fadeCo = StartCoroutine(FadeScreen(Color.black, speed, alpha));
    }

    private IEnumerator FadeScreen(Color targetColor, float speed, float alpha)
    {
        Color initialColor = curtain.color;

        float progress = 0;
        float delta = speed / 255f;
        while (progress < alpha)
        {
            progress += delta;
            curtain.color = Color.Lerp(initialColor, targetColor, progress);

            yield return new WaitForFixedUpdate();
        }

        StopCoroutine(fadeCo);
        fadeCo = null;
    }

    #endregion
}
