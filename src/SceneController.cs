/*
 * Fades out and switches scenes. The static calls set transition state and start a coroutine on
 * the instance, which fades music and screen, silences sounds, then begins an async load. The
 * scenes enum is cast to and from build indices, so its order must match the build's scene order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public enum scenes
    {
        Startup,
        map,
        santashouse,
        strangehouse,
        darkhouse,
        lshapedhouse,
        hallwayhouse,
        snakehouse,
        duckhouse,
        cemeteryhouse,
        dangeroushouse,
        shack,
        hitechhouse,
        INTRO,
        rundownhouse,
        topheavyhouse,
        OUTRO,
        malcoshouse,
        tankerhouse,
        donuthouse,
        islandhouse,
        chakoshouse,
        ISAACROOM,
        curlyshouse
    }
    public static SceneController Instance;
    Coroutine loadRoutine;
    void OnEnable()
    {
        // The most recently enabled controller receives every static load call.
        Instance = this;
    }

    public static void ReloadScene()
    {
        GameManager.SetGameState(GameManager.gameState.transition);
        // Requires an enabled instance; Instance stays null until one exists.
        Instance.loadRoutine = Instance.StartCoroutine(Instance.reloadScene());
    }

    public static void LoadScene(int BuildIndex)
    {
        GameManager.SetGameState(GameManager.gameState.transition);
        Instance.loadRoutine = Instance.StartCoroutine(Instance.loadScene(BuildIndex));
    }

    IEnumerator loadScene(int BuildIndex)
    {
        SoundManager.fadeMusicOut();
        yield return UIController.Instance.fader.FadeOut();
        // Repeats until no sound is reported playing, then starts the load.
        while (SoundManager.isPlayingSound())
        {
            SoundManager.killAllSounds();
        }
        SceneManager.LoadSceneAsync(BuildIndex);
    }

    IEnumerator reloadScene()
    {
        SoundManager.fadeMusicOut();
        yield return UIController.Instance.fader.FadeOut();
        while (SoundManager.isPlayingSound())
        {
            SoundManager.killAllSounds();
        }
        // Reloads the active scene by its own build index.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public static scenes GetStage()
    {
        return (scenes)SceneManager.GetActiveScene().buildIndex;
    }
}
