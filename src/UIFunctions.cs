/*
 * Loads scenes behind a loading screen and offers URL, quit and replay actions, reached through a
 * static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class UIFunctions : MonoBehaviour {
    public static UIFunctions instance;
    AsyncOperation async;
    bool loading;

    void Awake()
    {
        // The most recently awakened instance wins, and audio is unpaused.
        instance = this;
        AudioListener.pause = false;
    }
    
    /// <summary>
    /// Static entry point that throws if no instance has awakened.
    /// </summary>
    public static void GoToScene2(string sName)
    {
        instance.GoToScene(sName);
    }
    public void GoToScene(string sName)
    {
        // loading is never cleared on this object, so later calls are ignored.
        if (loading)
            return;

        loading = true;
        StartCoroutine(Load(sName));
    }

    IEnumerator Load(string sName)
    {
        // Shows the loading screen, then waits half a second of real time before loading starts.
        DataStorage.instance.loadingScreen.GetComponent<Transition>().StartTransition();
        float delay = 0.5f;
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < delay)
            yield return null;
        async = SceneManager.LoadSceneAsync(sName);
        // Holding activation keeps the loading screen up for at least two more seconds, even if
        // loading finishes sooner.
        async.allowSceneActivation = false;

        delay = 2;
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < delay)
            yield return null;

        async.allowSceneActivation = true;
        // The time scale is global, so it is reset here to keep a paused or slowed game from
        // carrying into the new scene.
        Time.timeScale = 1;
        yield return async;
    }
    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    

    public void ReplayScene()
    {
        // Reloads the active scene by name through the same guarded path.
        GoToScene(SceneManager.GetActiveScene().name);
    }
}
