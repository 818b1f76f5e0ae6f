/*
 * Cycles a UI Image through a sprite array on a timer and loops until stopped. SetRunning owns the
 * single coroutine handle: it restarts the animation when turned on and stops it when turned off.
 * Start applies the serialized running value.
 */
using System.Collections;
using UnityEngine;

public class ImageAnimCanvas : BaseBehaviour
{
    public Sprite[] sprites;
    public float period = 0.05f;
    public UnityEngine.UI.Image image;
    public bool running;
    private Coroutine animCoroutine;

    public override void Start()
    {
        base.Start();
        this.SetRunning(running);
    }

    public void SetRunning(bool running)
    {
        this.running = running;
        if (running)
        {
            if (animCoroutine != null)
            {
                StopCoroutine(animCoroutine);
            }
            // Any earlier coroutine is stopped first, so calling SetRunning(true) twice never
            // leaves two loops changing the same image.
            animCoroutine = StartCoroutine(EffectAnim());
            return;
        }
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
            animCoroutine = null;
        }
    }

    private IEnumerator EffectAnim()
    {
        while (true)
        {
            foreach (Sprite sprite in this.sprites)
            {
                // The wait comes before each swap, so the first sprite appears one period after
                // starting; with period 0.05 and four sprites, a full cycle takes 0.2 seconds.
                yield return new WaitForSeconds(this.period);
                this.image.sprite = sprite;
            }
        }
    }
}
