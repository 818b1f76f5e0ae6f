/*
 * Toast view. Prepare stops any pending hide and sets the text, Init starts DelayToHide once the
 * open tween ends, and the Close at the end of DelayToHide destroys the shared view.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/Toast", siblingIndex = 200)]
public class ToastPrefab : BaseDialog<Toast, ToastPrefab>
{
    public Text textContent;

    protected override void Prepare()
    {
        // A toast shown over an earlier one cancels the earlier hide timer, so the new text gets
        // its full time.
        StopAllCoroutines();
        this.textContent.text = data.content;
    }

    protected override void Init()
    {
        StartCoroutine(DelayToHide());
    }

    IEnumerator DelayToHide()
    {
        if (data.fixTime == 0)
        {
            // For example, 30 characters give 3 s, 12 give 1.2 s raised to 2, and 80 give 8 s cut
            // to 5.
            float time = 0.1f * data.content.Length;
            yield return new WaitForSeconds(time > 2f ? (time < 5f ? time : 5) : 2);
        }
        else
        {
            yield return new WaitForSeconds(data.fixTime);
        }

        Close();
    }
}
