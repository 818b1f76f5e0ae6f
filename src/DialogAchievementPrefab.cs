/*
 * Achievement view that lists five of the player's stored counters in one text block and closes
 * through a single path, which requests an interstitial first.
 */
using UnityEngine;
using UnityEngine.UI;

[Prefab (name = "Prefabs/DialogAchievement", siblingIndex = 100)]
public class DialogAchievementPrefab : BaseDialog<DialogAchievement, DialogAchievementPrefab>
{
    public Button btnClose;
    public Text textContent;

    protected override void Prepare()
    {
        // Five formatted values joined by blank lines, in this fixed order: coins, bricks,
        // enemies, total score, and last unlocked level.
        textContent.text = 
            AppUtils.FormatNumber(GameManager.me.numCollectedCoin) + "\n\n" 
            + AppUtils.FormatNumber(GameManager.me.numBreakedBrick) + "\n\n" 
            + AppUtils.FormatNumber(GameManager.me.numKilledEnemy) + "\n\n" 
            + AppUtils.FormatNumber(GameManager.GetTotalScore()) + "\n\n" 
            + AppUtils.FormatNumber(GameManager.GetLastLevelUnlock());
    }

    protected override void Init()
    {
        btnClose.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// Used by the close button and the back key: it requests an interstitial, reports
    /// ACTION_CLOSE, and then destroys the view.
    /// </summary>
    void OnClose()
    {
        AdsManager.ShowInterstitial();
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogAchievement.ACTION_CLOSE);
        }
        Close();
    }

    void Update()
    {
        // Escape counts only on the frame it is pressed, while Menu counts on any frame it is
        // held; either one closes.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnClose();
        }
    }
}
