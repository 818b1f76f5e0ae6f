using System;

/// <summary>
/// The view reports ACTION_CANCEL on dismiss or timeout, and ACTION_REVIVE_COMPLETE from OK.
/// </summary>
public class DialogRevive : AbstractDialogData
{
    public const int ACTION_OK = 0;
    public const int ACTION_CANCEL = 1;
    public const int ACTION_REVIVE_COMPLETE = 2;

    public int remainNumRevive = 0;

    public DialogRevive(int remainNumRevive = 0, Action<int?> callbackAction = null)
    {
        this.remainNumRevive = remainNumRevive;
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogRevivePrefab.Instance.ShowDialog(this);
    }
}
