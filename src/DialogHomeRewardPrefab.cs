/*
 * Spin-for-a-reward view. After the dialog opens, a highlight steps around the item row for a
 * random number of turns, slowing a little at each step. It then marks the landed item and enables
 * Claim. Claim plays a rewarded video and, on success, grants the landed item's coins, power or
 * bullets before reporting back. Prepare resets every highlight and disables Claim, so a repeat
 * showing starts clean.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using I2.Loc;

[Prefab("Prefabs/DialogHomeReward", 100)]
public class DialogHomeRewardPrefab : BaseDialog<DialogHomeReward, DialogHomeRewardPrefab>
{
    public Button btnClaim;
    public Button btnNoThanks;
    public HomeRewardItem[] items;

    /// <summary>
    /// The item lit last by DelayToWheel; OnClaimClick reads it after the spin ends.
    /// </summary>
    private HomeRewardItem selectedItem;

    protected override void Prepare()
    {
        foreach (HomeRewardItem item in items)
        {
            item.SetActive(false);
            item.ShowArrow(false);
        }
        
        btnClaim.GetComponent<BaseButton>().SetEnable(false);
    }

    protected override void Init()
    {
        // Init runs again when the dialog is shown again, so the earlier listeners go first.
        btnClaim.onClick.RemoveAllListeners();
        btnNoThanks.onClick.RemoveAllListeners();
        btnClaim.onClick.AddListener(OnClaimClick);
        btnNoThanks.onClick.AddListener(OnNoThanksClick);
        // Stops a spin left from an earlier showing before a new one starts.
        StopAllCoroutines();
        StartCoroutine(DelayToWheel());
    }

    IEnumerator DelayToWheel()
    {
        yield return new WaitForSeconds(0.5f);
        // The spin takes turnLot steps, and step i lights item i % items.Length. With 4 items and
        // turnLot 26, the last step is i = 25, so the highlight lands on index 25 % 4 = 1.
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
            // The delay grows by 1% before every wait, so the k-th wait is 0.1 × 1.01^k s, e.g.
            // about 0.13 s at k = 26.
            timeBetweenNextItem = timeBetweenNextItem * 1.01f;
            SoundManager.PlaySound(ESound.HOME_REWARD_PIN);
            yield return new WaitForSeconds(timeBetweenNextItem);
        }
        yield return new WaitForSeconds(1);
        selectedItem.ShowArrow(true);
		SoundManager.PlaySound(ESound.HOME_REWARD_END);
		
		// Claim stays disabled until this point, so it cannot be pressed while selectedItem is
		// still changing.
		btnClaim.GetComponent<BaseButton>().SetEnable(true);
    }

    private void OnClaimClick()
    {
        if(selectedItem == null)
        {
            OnNoThanksClick();
        }
        // Rewards are granted only inside the success callback. The failure callback shows a toast
        // and leaves the dialog open for another try.
        AdsManager.ShowVideoReward(() =>
        {
            FirebaseManager.WatchVideoStartReward(1);
            // At most one branch applies per reward type. A type outside these three grants
            // nothing but still reports ACTION_CLAIM and closes.
            if(selectedItem.type == HomeRewardItem.HomeRewardType.COIN)
            {
                GameManager.me.UpdateCoin(selectedItem.numReward);
                new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, selectedItem.numReward)).Show();
            }
            else if(selectedItem.type == HomeRewardItem.HomeRewardType.POWER)
            {
                GameManager.me.BuyPower(selectedItem.numReward);
                new Toast(AppUtils.I2Format(ScriptLocalization.get_power_from_video_reward, selectedItem.numReward)).Show();
            }
            else if(selectedItem.type == HomeRewardItem.HomeRewardType.BULLET)
            {
                GameManager.me.BuyBullet(selectedItem.numReward);
                new Toast(AppUtils.I2Format(ScriptLocalization.get_bullet_from_video_reward, selectedItem.numReward)).Show();
            }

            if (data.callbackAction != null)
            {
                data.callbackAction(DialogHomeReward.ACTION_CLAIM);
            }
            Close();
        }, 
        () =>
        {
            new Toast(ScriptLocalization.get_reward_fail).Show();
        });
    }

    private void OnNoThanksClick()
    {
		if (data.callbackAction != null)
		{
			data.callbackAction(DialogHomeReward.ACTION_CANCEL);
		}
		Close();
    }

    void Update()
    {
        // Update does not check Claim's state, so the back key cancels even during the spin.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnNoThanksClick();
        }
    }
}
