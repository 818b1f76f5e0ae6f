using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogRate", siblingIndex = 100)]
public class DialogRatePrefab : BaseDialog<DialogRate, DialogRatePrefab>
{
    public Button btnClose;
    public Button btnRate;
    public Text textContent;

    protected override void Prepare()
    {
    }

    protected override void Init()
    {
        btnRate.onClick.AddListener(OnRate);
        btnClose.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// Only reports ACTION_RATE; the dialog opens nothing itself.
    /// </summary>
    void OnRate()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogRate.ACTION_RATE);
        }
        Close();
    }

    void OnClose()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogRate.ACTION_CANCEL);
        }
        Close();
    }

    void Update()
    {
        // The back key counts as cancel.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnClose();
        }
    }
}
