/*
 * Generic view half of a dialog: a singleton prefab typed by its data class T and by itself R.
 * ShowDialog stores the data, runs Prepare to fill content, stretches the view to its parent, and
 * then runs Init, either at once or after the dialog panel scales up. Close runs the data's
 * OnDestroy hook and destroys the view object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseDialog<T, R> : SingletonPrefab<R>, IDialogView<T> where T : AbstractDialogData where R : SingletonPrefab<R>
{
    protected T data = null;
    public GameObject dialog = null;
    Tweener tweenerClose;

    protected abstract void Init();
    protected virtual void Prepare()
    {
        
    }

    public virtual void ShowDialog(T data)
    {
        if (tweenerClose != null)
        {
            tweenerClose.Kill();
        }
        this.data = data;

        // Prepare runs before any tween, so content is already set while the panel grows.
        Prepare();

        // Zero offsets on both corners make the RectTransform fill the area between its anchors.
        GetComponent<RectTransform>().offsetMin = Vector2.zero;
        GetComponent<RectTransform>().offsetMax = Vector2.zero;

        // With ignoreEffectOpen, or with no dialog panel assigned, Init runs at once. Otherwise
        // buttons get their listeners only when the 0.3 s scale from zero to one completes.
        if (dialog != null)
        {
            if (!data.ignoreEffectOpen)
            {
                dialog.transform.localScale = Vector3.zero;
                dialog.transform.DOScale(Vector3.one, 0.3f).OnComplete(delegate () {
                    Init();
                });
            }
            else
            {
                Init();
            }
        }
        else
        {
            Init();
        }
    }

    public void Close()
    {
        if (data != null)
        {
            // With ignoreClose set, neither OnDestroy nor Destroy runs.
            if (data.ignoreClose)
            {
                return;
            }

            data.OnDestroy();
        }

        Destroy(gameObject);


    }
}
