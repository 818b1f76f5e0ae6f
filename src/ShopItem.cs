/*
 * One row of the shop. DisplayData reads a ProductInfo, picks icons, title and price text for its
 * product type, and attaches two click handlers. The watch-video handler counts rewarded videos on
 * the ProductInfo and grants the item only when the count reaches numVideo. The buy handler sends
 * real-money products to InAppManager and pays for coin-priced items from GameManager.me's coins.
 * Rewards and coin changes go through GameManager.me, and every outcome is reported with a Toast.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : BaseBehaviour
{
    public ProductInfo.ProductType productType;
    public Text textValue;
    public Text textPrice;
    public Image imgIcon1;
    public Image imgIcon2;
    public Image imgIcon3;
    public GameObject viewIcon1;
    public GameObject viewIcon2;
    public Button btnBuy;
    public Button btnWatchVideo;
    public Text textWatchVideo;
    public Text textButton;

    public Sprite spriteCoin;
    public Sprite spriteRemoveAds;
    public Sprite spritePower;
    public Sprite spriteBullet;
    public Sprite spriteBlock;

    /// <summary>
    /// Each call adds another pair of listeners to the buttons, so it is meant for a freshly
    /// instantiated item, as DialogShopPrefab.Prepare uses it.
    /// </summary>
    public void DisplayData(ProductInfo productInfo)
    {
        // The product's numeric type is cast to the enum. A value outside the enum matches no
        // branch and leaves the prefab's texts and icons unchanged.
        productType = (ProductInfo.ProductType)productInfo.type;
        // The separate price label is always hidden; the visible price is the one written into the
        // buy button's text.
        textPrice.gameObject.SetActive(false);

        // Coin packs cost real money, so the price gets a dollar prefix; the title is the coin
        // amount followed by the localized coins word.
        if (productType == ProductInfo.ProductType.BUY_COIN)
        {
            imgIcon1.sprite = spriteCoin;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = AppUtils.FormatNumber(productInfo.coin) + " " + ScriptLocalization.coins;
            textPrice.text = "$" + AppUtils.FormatNumber(productInfo.price);
            textButton.text = "$" + AppUtils.FormatNumber(productInfo.price);
        }
        else if (productType == ProductInfo.ProductType.WATCH_VIDEO)
        {
            // For the free-coin product the buy button is hidden, leaving the video button, which
            // appears only when numVideo is above zero.
            imgIcon1.sprite = spriteCoin;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = AppUtils.FormatNumber(productInfo.coin) + " " + ScriptLocalization.coins;
            textPrice.text = ScriptLocalization.free_watch_video;
            textWatchVideo.text = ScriptLocalization.watch_video;
            btnBuy.gameObject.SetActive(false);
        }
        else if (productType == ProductInfo.ProductType.POWER)
        {
            // Power, bullet and hidden-block items cost in-game coins, so their price text ends
            // with the coins word instead of starting with a dollar sign.
            imgIcon1.sprite = spritePower;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = ScriptLocalization.power;
            textPrice.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
            textButton.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
        }

        // From here the checks are separate ifs instead of else-if, but a product has a single
        // type, so at most one block applies.
        if (productType == ProductInfo.ProductType.BULLET)
        {
            imgIcon1.sprite = spriteBullet;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = ScriptLocalization.bullet;
            textPrice.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
            textButton.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
        }

        if (productType == ProductInfo.ProductType.SHOW_HIDDEN_BLOCK)
        {
            imgIcon1.sprite = spriteBlock;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = ScriptLocalization.show_hidden_block;
            textPrice.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
            textButton.text = AppUtils.FormatNumber(productInfo.price) + " " + ScriptLocalization.coins;
        }

        if (productType == ProductInfo.ProductType.REMOVE_ADS)
        {
            imgIcon1.sprite = spriteRemoveAds;
            viewIcon1.SetActive(true);
            viewIcon2.SetActive(false);
            textValue.text = ScriptLocalization.remove_ads;
            textPrice.text = "$" + AppUtils.FormatNumber(productInfo.price);
            textButton.text = "$" + AppUtils.FormatNumber(productInfo.price);
            // The remove-ads button is disabled once AppUtils reports that ads are already
            // removed.
            btnBuy.GetComponent<BaseButton>().SetEnable(!AppUtils.GetRemoveAds());
        }

        // Bundles hide the single-icon view and show the two-icon view, with the remove-ads icon
        // first.
        if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_POWER)
        {
            imgIcon2.sprite = spriteRemoveAds;
            imgIcon3.sprite = spritePower;
            viewIcon1.SetActive(false);
            viewIcon2.SetActive(true);
            // I2Format puts the bundled power amount into the localized template.
            textValue.text = AppUtils.I2Format(ScriptLocalization.remove_ads_and_power, productInfo.power);
            textPrice.text = "$" + AppUtils.FormatNumber(productInfo.price);
            textButton.text = "$" + AppUtils.FormatNumber(productInfo.price);
        }

        if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_BULLET)
        {
            imgIcon2.sprite = spriteRemoveAds;
            imgIcon3.sprite = spriteBullet;
            viewIcon1.SetActive(false);
            viewIcon2.SetActive(true);
            textValue.text = AppUtils.I2Format(ScriptLocalization.remove_ads_and_bullet, productInfo.bullet);
            textPrice.text = "$" + AppUtils.FormatNumber(productInfo.price);
            textButton.text = "$" + AppUtils.FormatNumber(productInfo.price);
        }

        if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_SHOW_HIDDEN_BLOCKS)
        {
            imgIcon2.sprite = spriteRemoveAds;
            imgIcon3.sprite = spriteBlock;
            viewIcon1.SetActive(false);
            viewIcon2.SetActive(true);
            textValue.text = ScriptLocalization.remove_ads + " + " + ScriptLocalization.show_hidden_block;
            textPrice.text = "$" + AppUtils.FormatNumber(productInfo.price);
            textButton.text = "$" + AppUtils.FormatNumber(productInfo.price);
        }

        // Products that need videos show the video button. One video shows a plain label; more
        // show progress, such as watched 1 of numVideo 3.
        if (productInfo.numVideo > 0)
        {
            btnWatchVideo.gameObject.SetActive(true);

            if (productInfo.numVideo == 1)
                textWatchVideo.text = ScriptLocalization.watch_video;
            else
                textWatchVideo.text = AppUtils.I2Format(ScriptLocalization.num_video_watched, productInfo.watchedVideo, productInfo.numVideo);
        }
        else
        {
            btnWatchVideo.gameObject.SetActive(false);
        }

        // Each successful video adds one to watchedVideo on the ProductInfo. When it reaches
        // numVideo the reward is granted and the counter resets; otherwise a toast names how many
        // remain. Example with numVideo 3: the first two videos toast 2 and then 1, and the third
        // grants the item.
        btnWatchVideo.onClick.AddListener(() =>
        {
            AdsManager.ShowVideoReward(() =>
            {
                FirebaseManager.WatchVideoRewardShop(1);
                if (productInfo != null)
                {
                    productInfo.watchedVideo++;
                    if (productInfo.watchedVideo == productInfo.numVideo)
                    {
                        if (productType == ProductInfo.ProductType.POWER)
                        {
                            GameManager.me.BuyPower(productInfo.power);
                            new Toast(AppUtils.I2Format(ScriptLocalization.get_power_from_video_reward, productInfo.power)).Show();
                        }

                        if (productType == ProductInfo.ProductType.BULLET)
                        {
                            GameManager.me.BuyBullet(productInfo.bullet);
                            new Toast(AppUtils.I2Format(ScriptLocalization.get_bullet_from_video_reward, productInfo.bullet)).Show();
                        }

                        if (productType == ProductInfo.ProductType.SHOW_HIDDEN_BLOCK)
                        {
                            GameManager.me.BuyShowHiddenBlock();
                            new Toast(AppUtils.I2Format(ScriptLocalization.get_show_hidden_block_from_video_reward, 1)).Show();
                        }

                        if (productType == ProductInfo.ProductType.WATCH_VIDEO)
                        {
                            // The free-coin product pays a fixed 50 coins, whatever
                            // productInfo.coin holds.
                            GameManager.me.UpdateCoin(50);
                            new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, 50)).Show();
                        }

                        // Resetting lets the same product be earned again with another full run of
                        // videos.
                        productInfo.watchedVideo = 0;
                    }
                    else
                    {
                        new Toast(AppUtils.I2Format(ScriptLocalization.watch_video_success_and_need_watch_more, productInfo.numVideo - productInfo.watchedVideo)).Show();
                    }

                    // The free-coin label goes back to plain text, while the others show the new
                    // progress, for example 0 of 3 right after a grant.
                    if (productType == ProductInfo.ProductType.WATCH_VIDEO)
                        textWatchVideo.text = ScriptLocalization.watch_video;
                    else
                        textWatchVideo.text = AppUtils.I2Format(ScriptLocalization.num_video_watched, productInfo.watchedVideo, productInfo.numVideo);
                }
            }, () =>
            {
                // On failure nothing is counted and only a failure toast is shown.
                new Toast(ScriptLocalization.get_reward_fail).Show();
            });
        });

        // Real-money types are handed to InAppManager.BuyProduct, which handles the purchase
        // outside this class; coin-priced types are paid for here.
        btnBuy.onClick.AddListener(() =>
        {
            if (productType == ProductInfo.ProductType.BUY_COIN)
            {
                Singleton<InAppManager>.Instance.BuyProduct(productInfo);
            }

            if (productType == ProductInfo.ProductType.REMOVE_ADS)
            {
                Singleton<InAppManager>.Instance.BuyProduct(productInfo);
            }

            if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_POWER)
            {
                Singleton<InAppManager>.Instance.BuyProduct(productInfo);
            }

            if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_BULLET)
            {
                Singleton<InAppManager>.Instance.BuyProduct(productInfo);
            }

            if (productType == ProductInfo.ProductType.REMOVE_ADS_VS_SHOW_HIDDEN_BLOCKS)
            {
                Singleton<InAppManager>.Instance.BuyProduct(productInfo);
            }

            if (productType == ProductInfo.ProductType.WATCH_VIDEO)
            {
                // Through this button the free-coin reward is 50 coins per video with no counter,
                // unlike the video-button path.
                AdsManager.ShowVideoReward(() =>
                {
                    GameManager.me.UpdateCoin(50);
                    new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, 50)).Show();
                    FirebaseManager.WatchVideoRewardShop(1);
                }, () =>
                {
                    new Toast(ScriptLocalization.get_reward_fail).Show();
                });
            }

            if (productType == ProductInfo.ProductType.POWER)
            {
                // The price is cast to long, which drops any fraction. If EnoughCoin allows the
                // purchase, the item is granted and then charged as a negative UpdateCoin; for
                // example, a price of 300 gives UpdateCoin(-300).
                if (GameManager.me.EnoughCoin((long)productInfo.price))
                {
                    GameManager.me.BuyPower(productInfo.power);
                    GameManager.me.UpdateCoin(-(long)productInfo.price);
                    // The success toast reuses the video-reward text for power.
                    new Toast(AppUtils.I2Format(ScriptLocalization.get_power_from_video_reward, productInfo.power)).Show();
                }
                else
                {
                    new Toast(ScriptLocalization.not_enough_coin).Show();
                }
            }

            // Bullet and hidden-block purchases follow the same order as power: check, grant, then
            // charge.
            if (productType == ProductInfo.ProductType.BULLET)
            {
                if (GameManager.me.EnoughCoin((long)productInfo.price))
                {
                    GameManager.me.BuyBullet(productInfo.bullet);
                    GameManager.me.UpdateCoin(-(long)productInfo.price);
                    new Toast(AppUtils.I2Format(ScriptLocalization.get_bullet_from_video_reward, productInfo.bullet)).Show();
                }
                else
                {
                    new Toast(ScriptLocalization.not_enough_coin).Show();
                }
            }

            if (productType == ProductInfo.ProductType.SHOW_HIDDEN_BLOCK)
            {
                if (GameManager.me.EnoughCoin((long)productInfo.price))
                {
                    GameManager.me.BuyShowHiddenBlock();
                    GameManager.me.UpdateCoin(-(long)productInfo.price);
                    new Toast(AppUtils.I2Format(ScriptLocalization.get_show_hidden_block_from_video_reward, 1)).Show();
                }
                else
                {
                    new Toast(ScriptLocalization.not_enough_coin).Show();
                }
            }
        });
    }
}
