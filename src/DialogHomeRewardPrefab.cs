using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogHomeReward", siblingIndex = 100)]
public class DialogHomeRewardPrefab : BaseDialog<DialogHomeReward, DialogHomeRewardPrefab>
{
    public Button btnCancel;
    public Button btnClaim;
    public Text textTimeCountDown;

    bool isCountDownCancel = true;

    protected override void Init()
    {
        btnCancel.onClick.AddListener(OnCancel);
        btnClaim.onClick.AddListener(OnClaim);

        if (isCountDownCancel)
        {
            isCountDownCancel = false;
            StartCoroutine(_CountDownCancel());
        }
    }

    IEnumerator _CountDownCancel()
    {
        // Counts 10 down to 0, 11 s in all, then cancels as if dismissed.
        for (int i = 10; i >= 0; i--)
        {
            textTimeCountDown.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        textTimeCountDown.text = "";
        OnCancel();
    }

    /// <summary>
    /// The cancel button, the back key and the timeout all end here with ACTION_CANCEL. Destroying
    /// the view stops the countdown.
    /// </summary>
    void OnCancel()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogHomeReward.ACTION_CANCEL);
        }
        Close();
    }

    void OnClaim()
    {
        AdsManager.ShowRewardedVideo(ShowResult.Reward, delegate
        {

        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCancel();
        }
    }
}
