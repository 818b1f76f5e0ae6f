using System;

/// <summary>
/// The view sends ACTION_CANCEL both on dismiss and on timeout.
/// </summary>
public class DialogHomeReward : AbstractDialogData
{
    public const int ACTION_CLAIM = 0;
    public const int ACTION_CANCEL = 1;

    public DialogHomeReward(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogHomeRewardPrefab.Instance.ShowDialog(this);
    }
}
