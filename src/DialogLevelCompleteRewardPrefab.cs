/*
 * Coin wheel shown after a level. A highlight steps around the items for a random number of turns,
 * then the landed item's coin value, doubled, is shown for the video button, and all three buttons
 * are enabled. Every grant adds the coins, disables the buttons and schedules DelayToClose, so the
 * dialog closes on a timer rather than on the click.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using I2.Loc;

[Prefab("Prefabs/DialogLevelCompleteReward", 100)]
public class DialogLevelCompleteRewardPrefab : BaseDialog<DialogLevelCompleteReward, DialogLevelCompleteRewardPrefab>
{
    public Button btnClaim;
    public Button btnGetMoreCoin;
    public Button btnNoThanks;
    public LevelCompleteRewardItem[] items;
    public Text textMoreCoin;
    /// <summary>
    /// Twice the landed item's coin, set when the wheel stops; an item worth 25 gives 50.
    /// </summary>
    private long moreCoin;
    private LevelCompleteRewardItem selectedItem;

    protected override void Prepare()
    {
        foreach (LevelCompleteRewardItem item in items)
        {
            item.SetActive(false);
            item.ShowArrow(false);
        }
        
        btnClaim.GetComponent<BaseButton>().SetEnable(false);
        btnGetMoreCoin.GetComponent<BaseButton>().SetEnable(false);
        // All three buttons stay disabled through the spin, so no grant can read selectedItem
        // before it settles.
        btnNoThanks.GetComponent<BaseButton>().SetEnable(false);
    }

    protected override void Init()
    {
        btnClaim.onClick.AddListener(OnClaimClick);
        btnGetMoreCoin.onClick.AddListener(OnGetMoreCoinClick);
        // No thanks shares OnClaimClick with Claim.
        btnNoThanks.onClick.AddListener(OnClaimClick);
        // Cancels a spin or a pending close from an earlier showing.
        StopAllCoroutines();
        StartCoroutine(DelayToWheel());
    }

    IEnumerator DelayToWheel()
    {
        yield return new WaitForSeconds(0.5f);
        // Step i lights item i % items.Length. With 6 items and turnLot 30, the last step lights
        // index 29 % 6 = 5.
        int turnLot = AppUtils.RandomInt(24, 32);
        float timeBetweenNextItem = 0.1f;
        for(int i = 0; i < turnLot; i++)
        {
            for(int j = 0; j < items.Length; j ++)
            {
                var item = items[j];
                item.SetActive(i % items.Length == j);
                if(i % items.Length == j)
                {
                    selectedItem = item;
                }
            }
            timeBetweenNextItem = timeBetweenNextItem * 1.01f;
            SoundManager.PlaySound(ESound.HOME_REWARD_PIN);
            yield return new WaitForSeconds(timeBetweenNextItem);
        }
        yield return new WaitForSeconds(1);
        selectedItem.ShowArrow(true);
        moreCoin = selectedItem.coin * 2;
        textMoreCoin.text = AppUtils.FormatNumber(moreCoin);
		SoundManager.PlaySound(ESound.HOME_REWARD_END);
		
		btnClaim.GetComponent<BaseButton>().SetEnable(true);
        btnGetMoreCoin.GetComponent<BaseButton>().SetEnable(true);
        btnNoThanks.GetComponent<BaseButton>().SetEnable(true);
    }

    private void OnClaimClick()
    {
        GameManager.me.UpdateCoin(selectedItem.coin);
        // Buttons are disabled before the delay, so a second click cannot grant coins again.
        btnClaim.GetComponent<BaseButton>().SetEnable(false);
        btnGetMoreCoin.GetComponent<BaseButton>().SetEnable(false);
        btnNoThanks.GetComponent<BaseButton>().SetEnable(false);

        new Toast(AppUtils.I2Format(ScriptLocalization.you_get_coin, selectedItem.coin), 2.5f).Show();
        // Any earlier DelayToClose is stopped so that only one close is scheduled.
        StopAllCoroutines();
        StartCoroutine(DelayToClose());
    }

    private void OnGetMoreCoinClick()
    {
        if(selectedItem == null)
        {
            OnNoThanksClick();
        }
        // Coins are added only in the success callback. On failure the buttons stay enabled, so
        // the plain amount can still be claimed.
        AdsManager.ShowVideoReward(() =>
        {
            FirebaseManager.WatchVideoLevelCompleteReward(1);
            GameManager.me.UpdateCoin(moreCoin);

            btnClaim.GetComponent<BaseButton>().SetEnable(false);
            btnGetMoreCoin.GetComponent<BaseButton>().SetEnable(false);
            btnNoThanks.GetComponent<BaseButton>().SetEnable(false);

            new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, moreCoin), 2.5f).Show();
            StopAllCoroutines();
            StartCoroutine(DelayToClose());
        }, 
        () =>
        {
            new Toast(ScriptLocalization.get_reward_fail).Show();
        });
    }

    /// <summary>
    /// The 2.5 s wait matches the grant toast's duration before the callback and Close run.
    /// </summary>
    IEnumerator DelayToClose()
    {
        yield return new WaitForSeconds(2.5f);
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogLevelCompleteReward.ACTION_CLAIM);
        }
        Close();
    }

    private void OnNoThanksClick()
    {
		if (data.callbackAction != null)
		{
			data.callbackAction(DialogLevelCompleteReward.ACTION_CANCEL);
		}
		Close();
    }

    void Update()
    {
        // Update ignores button state, so the back key works even during the spin.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnNoThanksClick();
        }
    }
}
