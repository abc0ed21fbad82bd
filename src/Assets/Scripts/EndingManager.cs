/*
 * Plays the ending scenario chosen by scenarioIndex when the scene starts. Once the scenario
 * finishes, it sets the fade colour to black and leaves the scene.
 */
using System.Collections;
using UnityEngine;

public class EndingManager : MonoBehaviour
{
    [SerializeField]
    private ScenarioManager scenarioManager;

    [Tooltip("99 == normal, 200 == extra")]
    [SerializeField]
    private int scenarioIndex = 99;

    private void Start()
    {
        scenarioManager.Load(scenarioIndex, isReplay: false);
        scenarioManager.Play();

        StartCoroutine(LoadTitleWhenScenarioEnded());
    }

    private IEnumerator LoadTitleWhenScenarioEnded()
    {
        // The scenario counts as finished once its manager's GameObject is inactive. With more
        // than one scene loaded, the additive scene is unloaded; otherwise Title is loaded.
        yield return new WaitUntil(() => !scenarioManager.gameObject.activeInHierarchy);

        Singleton<FadeManager>.Instance.SetColor(Color.black);
        if (UnityEngine.SceneManagement.SceneManager.loadedSceneCount != 1)
        {
            Singleton<SceneManager>.Instance.UnloadAdditiveScene();
        }
        else
        {
            Singleton<SceneManager>.Instance.LoadScene("Title", false, initializeSoundEnvironment: true);
        }
    }
}
