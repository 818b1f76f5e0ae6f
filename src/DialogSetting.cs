/*
 * Data for the settings dialog; ACTION_CLOSE is its only callback code.
 */
using System;

public class DialogSetting : AbstractDialogData
{
    public const int ACTION_CLOSE = 0;

    public DialogSetting(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogSettingPrefab.Instance.ShowDialog(this);
    }
}
