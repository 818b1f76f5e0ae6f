using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[Prefab(name = "Prefabs/DialogGameOver", siblingIndex = 100)]
public class DialogGameOverPrefab : BaseDialog<DialogGameOver, DialogGameOverPrefab>
{
    public Button btnRestart;
    public Button btnMenu;
    public Text textBtnMenu;
    public Text textTimeCountDown;
    public GameObject objContinue;
    /// <summary>
    /// Per-instance. Because Close destroys the view, each showing can start the countdown afresh.
    /// </summary>
    bool isCountDownClose = true;

    protected override void Init()
    {
        btnRestart.onClick.AddListener(OnRestart);
        btnMenu.onClick.AddListener(OnMenu);

        // On timeout the continue area is hidden and the menu button reads quit; otherwise the
        // dialog closes itself.
        if (data.isTimeout)
        {
            objContinue.SetActive(false);
            textBtnMenu.text = I2.Loc.ScriptLocalization.quit;
        }
        else
        {
            if (isCountDownClose)
            {
                isCountDownClose = false;
                StartCoroutine(_CountDownClose());
            } 
        }
    }

    /// <summary>
    /// After a 1 s pause it shows 3, 2, 1, 0 a second apart, then closes: about 5 s in all, with no
    /// callback.
    /// </summary>
    IEnumerator _CountDownClose()
    {
        yield return new WaitForSeconds(1);
        for (int i = 3; i >= 0; i--)
        {
            textTimeCountDown.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        textTimeCountDown.text = "";
        Close();
    }

    void OnRestart()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogGameOver.ACTION_RESTART);
        }
        Close();
    }
    
    /// <summary>
    /// Closes without calling back.
    /// </summary>
    void OnMenu()
    {
        Close();
    }

    void Update()
    {
        // The back key restarts.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnRestart();
        }
    }
}
