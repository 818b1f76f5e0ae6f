using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogLevelComplete", siblingIndex = 100)]
public class DialogLevelCompletePrefab : BaseDialog<DialogLevelComplete, DialogLevelCompletePrefab>
{
    public Button btnRestart;
    public Button btnSelectLevel;
    public Button btnNextLevel;
    public Text textScore;
    public Text textHighScore;
    public Text textCoin;

    protected override void Init()
    {
        textScore.text = AppUtils.FormatNumber(data.score);
        string highScore = AppUtils.FormatNumber(data.oldHighScore);
        // highScore is shown only when this run beat oldHighScore. Score 1200 against 1000 shows
        // highScore; 900 against 1000 shows 1000.
        if (data.score > data.oldHighScore)
        {
            highScore = AppUtils.FormatNumber(data.highScore);
        }
        textHighScore.text = highScore;
        // A raw count with an "x" prefix and no FormatNumber, e.g. "x35".
        textCoin.text = "x" + data.collectedCoin;
        btnRestart.onClick.AddListener(OnRestart);
        btnSelectLevel.onClick.AddListener(OnSelectLevel);
        btnNextLevel.onClick.AddListener(OnNextLevel);
    }

    void OnRestart()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogLevelComplete.ACTION_RESTART);
        }
        Close();
    }

    void OnSelectLevel()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogLevelComplete.ACTION_SELECT_LEVEL);
        }
        Close();
    }

    void OnNextLevel()
    {
        // The callback and the close wait for the interstitial's completion, so the dialog stays
        // up while the ad runs.
        AdsManager.ShowInterstitial(ShowResult.Finished, delegate
        {
            if (data.callbackAction != null)
            {
                data.callbackAction(DialogLevelComplete.ACTION_NEXT_LEVEL);
            }
            Close();
        });
        
    }

    void Update()
    {
        // The back key goes to level select.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnSelectLevel();
        }
    }
}
