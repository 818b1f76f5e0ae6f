using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The callback receives ACTION_RESUME or ACTION_RESTART, then the dialog closes.
/// </summary>
[Prefab(name = "Prefabs/DialogGamePause", siblingIndex = 100)]
public class DialogGamePausePrefab : BaseDialog<DialogGamePause, DialogGamePausePrefab>
{
    public Button btnResume;
    public Button btnRestart;

    protected override void Init()
    {
        btnResume.onClick.AddListener(OnResume);
        btnRestart.onClick.AddListener(OnRestart);
    }

    void OnResume()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogGamePause.ACTION_RESUME);
        }
        Close();
    }

    void OnRestart()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogGamePause.ACTION_RESTART);
        }
        Close();
    }

    void Update()
    {
        // The back key resumes; restarting needs the button.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnResume();
        }
    }
}
