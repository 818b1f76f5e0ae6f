using System;

/// <summary>
/// Rows are built once, at show time, from FirebaseManager's user list.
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
