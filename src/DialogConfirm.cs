/*
 * Data for a yes/no prompt. content is the message the view shows, and the callback receives
 * ACTION_OK (0) or ACTION_CANCEL (1).
 */
using System;

public class DialogConfirm : AbstractDialogData
{
    public const int ACTION_OK = 0;
    public const int ACTION_CANCEL = 1;

    public string content;

    public DialogConfirm(string content, Action<int?> callbackAction = null)
    {
        this.content = content;
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogConfirmPrefab.Instance.ShowDialog(this);
    }
}
