using System;

/// <summary>
/// The view reports ACTION_CANCEL on cancel, the back key, the 10 s timeout or a failed video, and
/// ACTION_REVIVE_COMPLETE when the rewarded video started from OK completes.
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
