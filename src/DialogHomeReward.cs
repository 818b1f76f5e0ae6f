using System;

/// <summary>
/// The view sends ACTION_CLAIM once the rewarded video grants the landed item, and ACTION_CANCEL on
/// no thanks or the back key.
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
