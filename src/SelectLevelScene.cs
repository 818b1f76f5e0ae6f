/*
 * Level-select screen showing 96 levels across six pages of 16. Start wires the back, page and
 * shop buttons and opens on the page holding the last level played. LoadGridLevel rebuilds the
 * grid with one ItemLevel per level, and an unlocked level's button starts the game at that level.
 * Escape or Menu returns home unless the shop dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelScene : BaseScene
{
    public Button btnBack, btnNext, btnPrev, btnShop;
    public GameObject grid;
    public GameObject item;
    public Image imgBg;
    public Sprite[] spriteBgs;

    int currentPage = 1;

    public const int numLevelEachPage = 16;
    public const int numPage = 6;

    bool isShowShop;

    public override void Start()
    {
        base.Start();
        btnBack.onClick.AddListener(() =>
        {
            MySceneManager.Instance.ChangeScene(EScene.HOME);
        });

        // Page changes are clamped to 1..numPage. The arrow buttons are also hidden at the ends.
        btnNext.onClick.AddListener(() => {
            currentPage++;
            if (currentPage > numPage)
                currentPage = numPage;
            LoadGridLevel(currentPage);
        });
        btnPrev.onClick.AddListener(() => {
            currentPage--;
            if (currentPage < 1)
                currentPage = 1;
            LoadGridLevel(currentPage);
        });
        btnShop.onClick.AddListener(() => {
            // isShowShop makes Update ignore the back keys while the dialog is open; the dialog's
            // close callback clears it.
            isShowShop = true;
            new DialogShop((action) =>
            {
                isShowShop = false;
            }).Show();
        });
        // Opens on the page of the last level played; e.g. level 17 gives 1 + 16/16 = 2, and level
        // 16 gives 1 + 15/16 = 1.
        currentPage = 1 + ((GameManager.GetLastLevelPlay() - 1) / numLevelEachPage);

        LoadGridLevel(currentPage);
        AdsManager.HideBanner();
    }

    public void LoadGridLevel(int page)
    {
        grid.RemoveAllChild();
        // spriteBgs needs one background per page, indexed by page - 1.
        imgBg.sprite = spriteBgs[page - 1];
        btnPrev.gameObject.SetActive(page > 1);
        btnNext.gameObject.SetActive(page < numPage);

        var lastLevelUnlock = GameManager.GetLastLevelUnlock();
        // For example, page 2 gives minLevel 16 and maxLevel 32, so the loop creates levels 17
        // through 32.
        var minLevel = (page - 1) * numLevelEachPage;
        var maxLevel = page * numLevelEachPage;
        // Caps the last level at 96; with 6 pages of 16 this matches the final page's end.
        maxLevel = maxLevel > 96 ? 96 : maxLevel;
        for (var i = minLevel + 1; i < maxLevel + 1; i++)
        {
            var unlock = i <= lastLevelUnlock;
            // lv copies i because the for-loop variable is shared by every click closure; without
            // the copy, each button would see the final value.
            var lv = i;
            var itemGo = Instantiate(item, grid.transform);
            itemGo.transform.localScale = Vector3.one;
            ItemLevel itemLevel = itemGo.GetComponent<ItemLevel>();
            itemLevel.Display(i, unlock, GameManager.GetNumStar(i));
            itemGo.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!unlock)
                    return;
                // Levels above 80 show a coming-soon toast instead of starting, even when they are
                // unlocked.
                if (lv > 80)
                {
                    new Toast(I2.Loc.ScriptLocalization.comming_soon_in_few_day, 0).Show();
                    return;
                }
                GameManager.selectedLevel = itemLevel.level;
                MySceneManager.Instance.ChangeScene(EScene.GAME);
            });

        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            if (isShowShop)
                return;
            MySceneManager.Instance.ChangeScene(EScene.HOME);
        }
    }
}
