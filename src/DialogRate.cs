using System;

/// <summary>
/// The back key and the cancel button both send ACTION_CANCEL.
/// </summary>
public class DialogRate : AbstractDialogData
{
    public const int ACTION_RATE = 0;
    public const int ACTION_CANCEL = 1;

    public DialogRate(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogRatePrefab.Instance.ShowDialog(this);
    }
}
