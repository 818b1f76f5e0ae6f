/*
 * Shop dialog: Prepare fills the coin and purchased-item labels from GameManager.me and rebuilds
 * the list with one ShopItem per InAppManager.PRODUCTS entry. The Event-tagged methods refresh
 * those labels on UPDATE_COIN and UPDATE_BUY messages. Closing, by button or key, closes any
 * toast, reports DialogShop.ACTION_CLOSE to the optional callback, then closes the dialog.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogShop", siblingIndex = 100)]
public class DialogShopPrefab : BaseDialog<DialogShop, DialogShopPrefab>
{
    public Button btnClose;
    public GameObject list;
    public ShopItem shopItemPrefab;
    public Text textCoin;
    public Text textBuyPower;
    public Text textBuyBullet;
    public Text textBuyShowBlock;

    protected override void Prepare()
    {
        Debug.Log("test1: " + ScriptLocalization.coins);
        textCoin.text = AppUtils.FormatNumber(GameManager.me.coin);
        textBuyPower.text = (AppUtils.FormatNumber(GameManager.me.buyPower) + "x");
        textBuyBullet.text = (AppUtils.FormatNumber(GameManager.me.buyBullet) + "x");
        textBuyShowBlock.text = (AppUtils.FormatNumber(GameManager.me.buyShowHiddenBlock) + "x");

        // Old ShopItems are cleared first so that reopening the dialog does not duplicate the
        // list.
        AppUtils.RemoveAllChild(list);

        foreach (var productInfo in InAppManager.PRODUCTS)
        {
            Instantiate(shopItemPrefab, list.transform).DisplayData(productInfo);
        }
    }

    protected override void Init()
    {
        btnClose.onClick.AddListener(OnCloseClick);
    }

    private void OnCloseClick()
    {
        Toast.Close();

        if (data.callbackAction != null)
            data.callbackAction(DialogShop.ACTION_CLOSE);

        Close();
    }

    [Event(EventConst.UPDATE_COIN)]
    public void EventUpdateCoin(UpdateCoinEvent evt)
    {
        textCoin.text = AppUtils.FormatNumber(GameManager.me.coin);
    }

    [Event(EventConst.UPDATE_BUY)]
    public void EventUpdateBuy(UpdateBuyEvent evt)
    {
        textBuyPower.text = (AppUtils.FormatNumber(GameManager.me.buyPower) + "x");
        textBuyBullet.text = (AppUtils.FormatNumber(GameManager.me.buyBullet) + "x");
        textBuyShowBlock.text = (AppUtils.FormatNumber(GameManager.me.buyShowHiddenBlock) + "x");
    }

    void Update()
    {
        // The Android back button arrives as KeyCode.Escape, so it closes the shop the same way
        // the close button does.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCloseClick();
        }
    }
}
