/*
 * Data for the rename dialog. The callback gets ACTION_OK after a valid name is saved, and
 * ACTION_CLOSE from the close button or the back key.
 */
using System;

public class DialogEditName : AbstractDialogData
{
    public const int ACTION_OK = 0;
    public const int ACTION_CLOSE = 1;

    public DialogEditName(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogEditNamePrefab.Instance.ShowDialog(this);
    }
}
