using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/Toast", siblingIndex = 200)]
public class ToastPrefab : BaseDialog<Toast, ToastPrefab>
{
    public Text textContent;
    public GameObject background;

    protected override void Init()
    {
        textContent.text = data.content;

        // A nonzero fixTime keeps the toast up until Toast.Close; zero hides it after 5 s.
        if (data.fixTime == 0)
        {
            StartCoroutine(_HideAlertAfterATime(5));
        }
    }

    IEnumerator _HideAlertAfterATime(float timeShowAlert)
    {
        yield return new WaitForSeconds(timeShowAlert);
        Close();
    }

    /// <summary>
    /// Hides rather than destroys: the view stays for reuse, and data.OnDestroy is not invoked.
    /// </summary>
    public new void Close()
    {
        data = null;
        background.SetActive(false);
    }
}
