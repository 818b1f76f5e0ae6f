/*
 * Data for the achievement dialog. It takes only a callback, which gets ACTION_CLOSE, and
 * ShowDialog hands it to the view's Instance.
 */
using System;

public class DialogAchievement : AbstractDialogData
{
    public const int ACTION_CLOSE = 1;

    public DialogAchievement(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogAchievementPrefab.Instance.ShowDialog(this);
    }
}
