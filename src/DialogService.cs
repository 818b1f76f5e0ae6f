/*
 * Singleton that shows dialog data. ShowDialog records the dialog as current and queues
 * ExecutedOnTheMainThread on the main-thread dispatcher. That coroutine shows the dialog and
 * installs an OnDestroy hook that clears the current entry and the showing flag. A separate path,
 * _ShowDialog with CheckAndShow, waits out scene changes and shows queued dialogs one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogService : Singleton<DialogService>
{
    /// <summary>
    /// Queue for dialogs whose IsShowAlway is false; its head is the one on screen.
    /// </summary>
    List<AbstractDialogData> listDialog = new List<AbstractDialogData>();
    public AbstractDialogData currentDialog = null;
    bool isShowingDialog = false;

    public void ClearDialog()
    {
        // Empties the queue and forgets the current dialog; isShowingDialog is left as it is.
        listDialog.Clear();
        currentDialog = null;
    }

    public void ShowDialog(AbstractDialogData dialog)
    {
        isShowingDialog = true;
        currentDialog = dialog;
        UnityMainThreadDispatcher.Instance().Enqueue(ExecutedOnTheMainThread());
    }

    public IEnumerator ExecutedOnTheMainThread()
    {
        if (currentDialog != null)
        {
            AppUtils.Log("currentDialog.ShowDialog: " + currentDialog);
            // Copied into a local so the hook compares against this dialog even after
            // currentDialog moves on.
            AbstractDialogData dialog = currentDialog;
            dialog.ShowDialog();
            dialog.OnDestroy = delegate {
                // The showing flag clears when the closed dialog's type matches the current one's.
                // currentDialog clears only when it is this exact instance. For example, closing a
                // DialogConfirm while a Toast is current leaves both unchanged.
                if ((currentDialog != null) && (dialog.GetType() == currentDialog.GetType()))
                {
                    isShowingDialog = false;
                }
                AppUtils.Log("currentDialog.OnDestroy: " + currentDialog);
                if (currentDialog == dialog)
                {
                    currentDialog = null;
                }
            };
            isShowingDialog = true;
        }
        yield return null;
    }

    IEnumerator _ShowDialog(AbstractDialogData dialog)
    {
        if (dialog.IsShowAlway())
        {
            // Waits frame by frame while a scene change is in progress.
            while (MySceneManager.Instance.isChangeScene)
            {
                yield return new WaitForEndOfFrame();
            }

            dialog.ShowDialog();
            // Always-shown dialogs get an empty hook so Close has something to call.
            dialog.OnDestroy = delegate { };
        }
        else
        {
            listDialog.Add(dialog);

            while (MySceneManager.Instance.isChangeScene)
            {
                yield return new WaitForEndOfFrame();
            }

            CheckAndShow();
        }
    }

    /// <summary>
    /// Shows the head only when nothing is current. The head's hook removes it, clears current and
    /// checks again after 0.3 s, so queued dialogs appear one by one with a short gap.
    /// </summary>
    void CheckAndShow()
    {
        if (currentDialog == null && listDialog.Count > 0)
        {
            currentDialog = listDialog[0];
            currentDialog.ShowDialog();
            currentDialog.OnDestroy = delegate
            {
                listDialog.RemoveAt(0);
                currentDialog = null;
                Invoke("CheckAndShow", 0.3f);
            };
        }
    }

    public bool IsShowing(AbstractDialogData dialog)
    {
        // Compares by reference, so it is true only for the same instance.
        return currentDialog == dialog;
    }

    public bool ShowingDialog()
    {
        return isShowingDialog;
    }

    public override void Init()
    {
    }
}
