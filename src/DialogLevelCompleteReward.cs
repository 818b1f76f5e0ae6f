using System;

/// <summary>
/// Claim, no thanks and the video (double coins) grant coins and send ACTION_CLAIM after 2.5 s; only
/// the back key sends ACTION_CANCEL, with no coins.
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
