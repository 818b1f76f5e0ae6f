/*
 * Loads scenes asynchronously by enum value, remembering the previous scene so BackScene can
 * return to it, and flags isChangeScene while a load is in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MySceneManager : Singleton<MySceneManager>
{
    public EScene oldScene;
    public EScene currentScene;

    [HideInInspector]
    public bool isChangeScene = false;

    public override void Init()
    {
    }

    public void ChangeScene(EScene scene)
    {
        isChangeScene = true;

        oldScene = currentScene;
        currentScene = scene;

        // Underscores are stripped, so a value named A_B loads the scene named AB.
        string sceneName = scene.ToString().Replace("_", "");
        StartCoroutine(StartChangeScene(sceneName));
    }

    public void BackScene()
    {
        // Because ChangeScene overwrites oldScene, calling this twice toggles between the same two
        // scenes.
        ChangeScene(oldScene);
    }

    private IEnumerator StartChangeScene(string sceneName)
    {
        AsyncOperation asyncLoadlevel = SceneManager.LoadSceneAsync(sceneName);
        while (!asyncLoadlevel.isDone || asyncLoadlevel.progress < 1)
        {
            yield return new WaitForFixedUpdate();
        }
        isChangeScene = false;
    }
}
