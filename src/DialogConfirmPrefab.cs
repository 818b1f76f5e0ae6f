/*
 * Confirmation view. Prepare copies the message into the label before the open tween, Init wires
 * OK and Cancel, and each button reports its code to the callback before destroying the view.
 */
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogConfirm", siblingIndex = 100)]
public class DialogConfirmPrefab : BaseDialog<DialogConfirm, DialogConfirmPrefab>
{
    public Button btnOk;
    public Button btnCancel;
    public Text textContent;

    protected override void Prepare()
    {
        textContent.text = data.content;
    }

    protected override void Init()
    {
        btnOk.onClick.AddListener(OnOkClick);
        btnCancel.onClick.AddListener(OnCancelClick);
    }

    void OnOkClick()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogConfirm.ACTION_OK);
        }
        Close();
    }

    void OnCancelClick()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogConfirm.ACTION_CANCEL);
        }
        Close();
    }

    void Update()
    {
        // The back key counts as Cancel, so the callback receives ACTION_CANCEL.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCancelClick();
        }
    }
}
