/*
 * Rating view with two choices, one to four stars and five stars. Either choice records a score
 * with AppUtils.Rate, disables both choices, and closes 1.5 s later with ACTION_RATE. Five stars
 * also opens a store URL, while one to four shows a thank-you toast instead.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogRate", siblingIndex = 100)]
public class DialogRatePrefab : BaseDialog<DialogRate, DialogRatePrefab>
{
    public Button btnCancel;
    public Button btnStar1To4;
    public Button btnStar5;

    protected override void Prepare()
    {
    }

    protected override void Init()
    {
        btnStar1To4.onClick.AddListener(() =>
        {
            // The one-to-four button always records 4.
            AppUtils.Rate(4);
            new Toast(ScriptLocalization.thank_for_rating).Show();

            btnStar1To4.GetComponent<BaseButton>().SetEnable(false);
            btnStar5.GetComponent<BaseButton>().SetEnable(false);

            // Cancel stays enabled during the delay. Pressing it reports ACTION_CANCEL and
            // destroys the view, and the pending close coroutine stops with the view.
            StartCoroutine(DelayToclose());
        });

        btnStar5.onClick.AddListener(() =>
        {
            AppUtils.Rate(5);

            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");

            btnStar1To4.GetComponent<BaseButton>().SetEnable(false);
            btnStar5.GetComponent<BaseButton>().SetEnable(false);

            StartCoroutine(DelayToclose());
        });

        btnCancel.onClick.AddListener(OnCancelClick);
    }

    IEnumerator DelayToclose()
    {
        yield return new WaitForSeconds(1.5f);
        // Removes the thank-you toast before the callback runs.
        Toast.Close();

        if (data.callbackAction != null)
            data.callbackAction(DialogRate.ACTION_RATE);

        Close();
    }

    private void OnCancelClick()
    {
        if (data.callbackAction != null)
            data.callbackAction(DialogRate.ACTION_CANCEL);

        Close();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCancelClick();
        }
    }
}
