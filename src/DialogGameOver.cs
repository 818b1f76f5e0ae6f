using System;

/// <summary>
/// isTimeout picks the headline (timeout or died). ACTION_RESTART is the only callback code; select
/// level and the back key leave for level select without calling back.
/// </summary>
public class DialogGameOver : AbstractDialogData
{
    public const int ACTION_RESTART = 0;

    public bool isTimeout = false;

    public DialogGameOver(bool isTimeout, Action<int?> callbackAction = null)
    {
        this.isTimeout = isTimeout;
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogGameOverPrefab.Instance.ShowDialog(this);
    }
}
