using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogRevive", siblingIndex = 100)]
public class DialogRevivePrefab : BaseDialog<DialogRevive, DialogRevivePrefab>
{
    public Button btnCancel;
    public Button btnRevive;
    public Button btnOk;
    public Text textTimeCountDown;

    bool isCountDownCancel = true;

    protected override void Init()
    {
        btnCancel.onClick.AddListener(OnCancel);
        btnRevive.onClick.AddListener(OnRevive);
        btnOk.onClick.AddListener(OnOk);

        if (isCountDownCancel)
        {
            isCountDownCancel = false;
            StartCoroutine(_CountDownCancel());
        }
    }

    IEnumerator _CountDownCancel()
    {
        // Shows 5 down to 0, one second each, then cancels: 6 s in total.
        for (int i = 5; i >= 0; i--)
        {
            textTimeCountDown.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        textTimeCountDown.text = "";
        // A timeout reports ACTION_CANCEL, the same as the cancel button.
        OnCancel();
    }

    void OnCancel()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogRevive.ACTION_CANCEL);
        }
        Close();
    }

    void OnRevive()
    {
        AdsManager.ShowRewardedVideo(ShowResult.Reward, delegate
        {
            
        });
    }

    /// <summary>
    /// OK reports ACTION_REVIVE_COMPLETE. Close destroys the view, which also stops the countdown
    /// coroutine.
    /// </summary>
    void OnOk()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogRevive.ACTION_REVIVE_COMPLETE);
        }
        Close();
    }

    void Update()
    {
        // The back key cancels.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCancel();
        }
    }
}
