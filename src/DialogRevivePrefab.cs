/*
 * Revive offer view. Prepare writes the starting count and the revives left, and Init wires the
 * buttons and starts a 10 s TimeCountDown. OK freezes the countdown and disables both buttons
 * while the rewarded video plays.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogRevive", siblingIndex = 100)]
public class DialogRevivePrefab : BaseDialog<DialogRevive, DialogRevivePrefab>
{
    public Button btnOk;
    public Button btnCancel;
    public TimeCountDown timeCountDown;
    public Text textRemainNumRevive;

    protected override void Prepare()
    {
        // Shows 10 because RunDown does not touch the label. After the first Update the label
        // reads 9, since about 9.98 s left truncates to 9.
        timeCountDown.SetText("10");
        textRemainNumRevive.text = AppUtils.I2Format(ScriptLocalization.num_more_times.ToUpper(), data.remainNumRevive);
    }

    protected override void Init()
    {
        btnOk.onClick.AddListener(OnOkClick);
        btnCancel.onClick.AddListener(OnCancelClick);

        // When timeRemain drops below zero, the expiry callback declines. countDownTo1 is false,
        // so the label runs from 9 down to 0.
        timeCountDown.RunDown(10, () =>
        {
            if (data.callbackAction != null)
                data.callbackAction(DialogRevive.ACTION_CANCEL);

            Close();
        });
    }

    private void OnOkClick()
    {
        btnOk.GetComponent<BaseButton>().SetEnable(false);
        btnCancel.GetComponent<BaseButton>().SetEnable(false);

        // Clearing running stops TimeCountDown.Update, so the expiry callback cannot fire while
        // the ad plays.
        timeCountDown.running = false;

        AdsManager.ShowVideoReward(() =>
        {
            if (data.callbackAction != null)
                data.callbackAction(DialogRevive.ACTION_REVIVE_COMPLETE);

            Close();
        }, () =>
        {
            new Toast(ScriptLocalization.get_reward_fail).Show();
            // OK is not re-enabled after a failed video.
            OnCancelClick();
        });
    }

    private void OnCancelClick()
    {
        if (data.callbackAction != null)
            data.callbackAction(DialogRevive.ACTION_CANCEL);

        Close();
    }

    void Update()
    {
        // The back key still declines after OK, because Update does not check the disabled
        // buttons.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCancelClick();
        }
    }
}
