using System;

/// <summary>
/// Rows come from the game server: each tab asks for a global and a local list, and each reply
/// fills its own panel. Close and the back key report ACTION_CLOSE.
/// </summary>
public class DialogLeaderBoard : AbstractDialogData
{
    public const int ACTION_CLOSE = 0;

    public DialogLeaderBoard(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogLeaderBoardPrefab.Instance.ShowDialog(this);
    }
}
