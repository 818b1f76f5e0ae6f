/*
 * Splash screen that waits three seconds after Start in a coroutine and then switches to the home
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScene : BaseScene
{
    public override void Start()
    {
        base.Start();

        StartCoroutine(DelayToHome());
    }

    IEnumerator DelayToHome()
    {
        yield return new WaitForSeconds(3);
        MySceneManager.Instance.ChangeScene(EScene.HOME);
    }
}
