using System;

/// <summary>
/// The view sends ACTION_CANCEL on dismiss, on the back key and on timeout.
/// </summary>
public class DialogLevelCompleteReward : AbstractDialogData
{
    public const int ACTION_CLAIM = 0;
    public const int ACTION_CANCEL = 1;

    public DialogLevelCompleteReward(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogLevelCompleteRewardPrefab.Instance.ShowDialog(this);
    }
}
