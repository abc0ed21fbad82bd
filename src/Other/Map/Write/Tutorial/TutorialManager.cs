/*
 * Runs a numbered sequence of tutorial panels. Play shows panel index - 1, opens the window,
 * pauses the game and fills that panel's key prompt with the current binding of the relevant
 * action. Update waits out a short delay, then on UI submit hides all panels. It then either
 * chains to the next page or closes the window and unpauses. Prompts show a key image on gamepad
 * and the binding path text otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Slot 0 shows the Submit key, set in Awake; slots 1 to 10 are filled by Play.
    /// </summary>
    [SerializeField] private ConfigKey[] keys;
    [SerializeField] private InputActionAsset inputActionAsset;
    [SerializeField] private KeyConfigManager configManager;

    private PlayerControls playerControls;
    private InputActionMap inGameActionMap;
    public GameObject m_TutorialWindow;
    public GameObject[] m_TutorialList;
    public GameManager m_GameManager;
    public PauseWindow m_Pause;
    private int m_Index;
    private float m_DelayTime;
    [Header("Sound")]
    [SerializeField] private AudioClip decideSound;

    /// <summary>
    /// Binding slot used for every action: 1 on gamepad, 0 otherwise.
    /// </summary>
    private int bindingIndex
    {
        get
        {
            if (configManager.IsGamePad)
            {
                return 1;
            }

            return 0;
        }
    }
    private void Awake()
    {
        playerControls = new PlayerControls();

        // The asset's map is read so GetPath can see rebinding overrides.
        inGameActionMap = inputActionAsset.FindActionMap("InGame");

        for (int i = 0; i < keys.Length; ++i)
        {
            keys[i].Init(configManager.IsGamePad);
        }

        // Submit is read from a fresh PlayerControls through .path, so it shows the default
        // binding and ignores overrides.
        ChangeByKey(0, playerControls.UI.Submit.bindings[bindingIndex].path);
    }

    private void ChangeByKey(int idx, string path)
    {
        if (configManager.IsGamePad)
        {
            keys[idx].ChangeImage(configManager.GetKeyImg(path));
        }
        else
        {
            keys[idx].ChangeText(path);
        }
    }

    private void OnEnable()
    {
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }

    private void Update()
    {
        // Counts down by the fixed step each frame, so 0.1 lasts a set number of frames, e.g. five
        // at Unity's default 0.02.
        m_DelayTime -= Time.fixedDeltaTime;
        if (m_DelayTime > 0)
            return;

        if (m_GameManager.m_isTutorial && Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls))
        {
            Singleton<AudioManager>.Instance.PlaySoundEffect(decideSound);

            for (int i = 0; i < m_TutorialList.Length; ++i)
            {
                m_TutorialList[i].SetActive(false);
            }

            // Chained pages are 1 to 2, 4 to 5, 7 to 8 to 9 and 10 to 11; any other index closes
            // the tutorial on submit.
            switch (m_Index)
            {
                case 1:
                    Play(2);
                    break;
                case 4:
                    Play(5);
                    break;
                case 7:
                    Play(8);
                    break;
                case 8:
                    Play(9);
                    break;
                case 10:
                    Play(11);
                    break;
                default:
                    m_TutorialWindow.SetActive(false);
                    m_GameManager.m_isTutorial = false;
                    m_Pause.Pause(false);
                    break;
            }
        }
    }

    private string GetPath(InputAction action)
    {
        // An empty overridePath means the action was not rebound, so the default path is used.
        var path = action.bindings[bindingIndex].overridePath;
        if (string.IsNullOrEmpty(path))
        {
            path = action.bindings[bindingIndex].path;
        }
        return path;
    }

    public void Play(int index)
    {
        // The delay keeps the submit press that opened or advanced a page from also closing it.
        m_DelayTime = 0.1f;

        m_Index = index;

        // Indices start at 1 while the array starts at 0, e.g. Play(2) shows m_TutorialList[1].
        m_TutorialList[m_Index - 1].SetActive(true);

        m_TutorialWindow.SetActive(true);
        m_GameManager.m_isTutorial = true;
        m_Pause.Pause(true);

        // Each page refreshes its own prompt slot; pages 1 and 4 get no refresh here.
        switch (index)
        {
            case 2:
                ChangeByKey(1, GetPath(inGameActionMap.FindAction("Jump")));
                break;
            case 3:
                ChangeByKey(2, GetPath(inGameActionMap.FindAction("Attack")));
                break;
            case 5:
                ChangeByKey(3, GetPath(inGameActionMap.FindAction("Jump")));
                break;
            case 6:
                ChangeByKey(4, GetPath(inGameActionMap.FindAction("Jump")));
                break;
            case 7:
                ChangeByKey(5, GetPath(inGameActionMap.FindAction("Attack")));
                break;
            case 8:
                ChangeByKey(6, GetPath(inGameActionMap.FindAction("Jump")));
                break;
            case 9:
                ChangeByKey(7, GetPath(inGameActionMap.FindAction("Attack")));
                break;
            case 10:
                ChangeByKey(8, GetPath(inGameActionMap.FindAction("UseSubWeapon")));
                break;
            case 11:
                ChangeByKey(9, GetPath(inGameActionMap.FindAction("ChangeSubWeapon")));
                break;
            case 12:
                ChangeByKey(10, GetPath(inGameActionMap.FindAction("Pause")));
                break;
        }
    }
}
