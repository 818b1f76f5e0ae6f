/*
 * Data for the pause dialog. The callback gets ACTION_RESUME (0) from resume or the back key, and
 * ACTION_RESTART (1) from restart.
 */
using System;

public class DialogGamePause : AbstractDialogData
{
    public const int ACTION_RESUME = 0;
    public const int ACTION_RESTART = 1;

    public DialogGamePause(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogGamePausePrefab.Instance.ShowDialog(this);
    }
}
