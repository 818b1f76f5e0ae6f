using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// With fixTime 0 the toast hides after 0.1 s per character, kept between 2 and 5 s; otherwise it
/// hides after fixTime seconds, or earlier on Toast.Close.
/// </summary>
public class Toast : AbstractDialogData
{
    public float fixTime = 0;
    public string content;

    public Toast(string content, float fixTime = 0)
    {
        this.content = content;
        this.fixTime = fixTime;
    }

    public override void ShowDialog()
    {
        ToastPrefab.Instance.ShowDialog(this);
    }

    /// <summary>
    /// Closes (destroys) the shared toast view, creating the view first if none exists.
    /// </summary>
    public static void Close()
    {
        ToastPrefab.Instance.Close();
    }
}
