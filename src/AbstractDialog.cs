/*
 * Base for the dialog data classes. It carries the callback that views call with an action code,
 * the OnDestroy hook that BaseDialog.Close runs, and three flags set by chainable methods. Show
 * routes the dialog through DialogService, which installs OnDestroy, while each subclass's
 * ShowDialog passes the data straight to its view.
 */
using UnityEngine;

public interface IAbstractDialogData
{
    System.Action<int?> callbackAction { get; set; }
    System.Action OnDestroy { get; set; }
}

public abstract class AbstractDialogData : IAbstractDialogData
{
    /// <summary>
    /// Makes BaseDialog.ShowDialog skip the scale-from-zero tween, so Init runs at once.
    /// </summary>
    public bool ignoreEffectOpen = false;
    public bool ignoreEffectClose = false;
    /// <summary>
    /// When set, BaseDialog.Close returns at once, leaving the view alive and OnDestroy uncalled.
    /// </summary>
    public bool ignoreClose = false;

    public System.Action<int?> callbackAction { get; set; }
    public System.Action OnDestroy { get; set; }

    public abstract void ShowDialog();

    public virtual bool IsShowAlway()
    {
        return true;
    }

    public virtual bool IsPlaySound()
    {
        return false;
    }

    public virtual void Show()
    {
        DialogService.Instance.ShowDialog(this);
    }

    /// <summary>
    /// Each Ignore* method returns the same instance so calls chain, e.g. new
    /// DialogEditName().IgnoreEffectOpen().Show().
    /// </summary>
    public AbstractDialogData IgnoreEffectClose()
    {
        ignoreEffectClose = true;
        return this;
    }

    public AbstractDialogData IgnoreEffectOpen()
    {
        ignoreEffectOpen = true;
        return this;
    }

    public AbstractDialogData IgnoreClose()
    {
        ignoreClose = true;
        return this;
    }
}
