/*
 * Data for the shop dialog. ShowDialog passes it to the shop view's Instance, and ACTION_CLOSE is
 * its only code.
 */
using System;

public class DialogShop : AbstractDialogData
{
    public const int ACTION_CLOSE = 0;
    
    public DialogShop(Action<int?> callbackAction = null)
    {
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogShopPrefab.Instance.ShowDialog(this);
    }
}
