/*
 * Leaderboard view with five stat tabs. Each tab shows a global and a local ranking, plus the
 * player's own row in each. Init first makes sure the player has a name, asking for one through
 * the rename dialog when it is empty, then saves the profile and requests the coin tab. Replies
 * arrive in OnGetLeaderBoard, which passes successful ones to DisplayData, and currentType ties
 * each reply to the tab chosen last.
 */
using UnityEngine.UI;
using UnityEngine;

[Prefab("Prefabs/DialogLeaderBoard", 100)]
public class DialogLeaderBoardPrefab : BaseDialog<DialogLeaderBoard, DialogLeaderBoardPrefab>
{
	/// <summary>
	/// Stat codes sent in the request and compared with each reply's type. They also decide which
	/// tab button is marked selected.
	/// </summary>
	public class LeaderBoardType
	{
		public const int TYPE_COIN = 0;
		public const int TYPE_DESTROYED_BLOCK = 1;
		public const int TYPE_KILLED_ENEMY = 2;
		public const int TYPE_TOTAL_SCORE = 3;
		public const int TYPE_TOTAL_STAR = 4;
	}
    public Button btnClose;
    /// <summary>
    /// Row prefab, cloned once for each list entry in DisplayData.
    /// </summary>
    public GameObject item;
    public GameObject listGlobal;
    public GameObject listLocal;
    public LeaderBoardItem myItemGlobal;
    public LeaderBoardItem myItemLocal;
	public Button btnCoin;
	public Button btnDestroyedBlock;
	public Button btnKilledEnemy;
	public Button btnTotalScore;
	public Button btnTotalStar;
	
    public GameObject loading;

	public Button btnEditName;
	private int currentType;

    /// <summary>
    /// Runs before the open tween: it hides the spinner and both own rows and empties both lists.
    /// Init then turns the spinner on.
    /// </summary>
    protected override void Prepare()
    {   
        loading.SetActive(false);
        myItemGlobal.gameObject.SetActive(false);
        myItemLocal.gameObject.SetActive(false);
        AppUtils.RemoveAllChild(listGlobal);
        AppUtils.RemoveAllChild(listLocal);
    }

    protected override void Init()
    {
        loading.SetActive(true);
		// With no name, the rename dialog opens over this one without its open tween. The coin
		// request waits for that dialog's callback, which ignores the action code, so closing the
		// rename dialog without renaming still loads the board.
		if(GameManager.me.name == null || GameManager.me.name.Length == 0)
		{
			new DialogEditName((action) =>
			{
				GameManager.me.SaveToRemote();
				RequestGetLeaderBoard(LeaderBoardType.TYPE_COIN);
			}).IgnoreEffectOpen().Show();
		}
		else
		{
			GameManager.me.SaveToRemote();
			RequestGetLeaderBoard(LeaderBoardType.TYPE_COIN);
		}
        
        btnClose.onClick.AddListener(OnCloseClick);
		// Each tab clears both lists at once, so old rows are gone while the new replies load.
		btnCoin.onClick.AddListener(() =>
		{
			AppUtils.RemoveAllChild(listGlobal);
    		AppUtils.RemoveAllChild(listLocal);
			RequestGetLeaderBoard(LeaderBoardType.TYPE_COIN);
		});
		btnDestroyedBlock.onClick.AddListener(() =>
		{
			AppUtils.RemoveAllChild(listGlobal);
    		AppUtils.RemoveAllChild(listLocal);
			RequestGetLeaderBoard(LeaderBoardType.TYPE_DESTROYED_BLOCK);
		});
		btnKilledEnemy.onClick.AddListener(() =>
		{
			AppUtils.RemoveAllChild(listGlobal);
    		AppUtils.RemoveAllChild(listLocal);
			RequestGetLeaderBoard(LeaderBoardType.TYPE_KILLED_ENEMY);
		});
		btnTotalScore.onClick.AddListener(() =>
		{
			AppUtils.RemoveAllChild(listGlobal);
    		AppUtils.RemoveAllChild(listLocal);
			RequestGetLeaderBoard(LeaderBoardType.TYPE_TOTAL_SCORE);
		});
		btnTotalStar.onClick.AddListener(() =>
		{
			AppUtils.RemoveAllChild(listGlobal);
    		AppUtils.RemoveAllChild(listLocal);
			RequestGetLeaderBoard(LeaderBoardType.TYPE_TOTAL_STAR);
		});

		// Renaming from here passes no callback, so the board is not reloaded after a new name is
		// saved.
		btnEditName.onClick.AddListener(() =>
		{
			new DialogEditName().IgnoreEffectOpen().Show();
		});
    }

	/// <summary>
	/// Sends two requests for the same stat, first with global true and then false, both for page 1
	/// with pageSize 0. It sets currentType first, so replies for older tabs are dropped. The own
	/// rows are hidden until a reply shows them, and exactly one of the five tab buttons is marked
	/// selected.
	/// </summary>
	private void RequestGetLeaderBoard(int type)
	{
		currentType = type;
		myItemGlobal.gameObject.SetActive(false);
        myItemLocal.gameObject.SetActive(false);
		loading.SetActive(true);
		var csGetLeaderBoard = new CSGetLeaderBoard();
        csGetLeaderBoard.playerId = GameManager.me.playerId;
        csGetLeaderBoard.type = type;
        csGetLeaderBoard.page = 1;
        csGetLeaderBoard.pageSize = 0;
        csGetLeaderBoard.global = true;
		SendMessage(csGetLeaderBoard);

		csGetLeaderBoard = new CSGetLeaderBoard();
        csGetLeaderBoard.playerId = GameManager.me.playerId;
        csGetLeaderBoard.type = type;
        csGetLeaderBoard.page = 1;
        csGetLeaderBoard.pageSize = 0;
        csGetLeaderBoard.global = false;
		SendMessage(csGetLeaderBoard);

		btnCoin.GetComponent<BaseButton>().SetSelect(type == LeaderBoardType.TYPE_COIN);
		btnDestroyedBlock.GetComponent<BaseButton>().SetSelect(type == LeaderBoardType.TYPE_DESTROYED_BLOCK);
		btnKilledEnemy.GetComponent<BaseButton>().SetSelect(type == LeaderBoardType.TYPE_KILLED_ENEMY);
		btnTotalScore.GetComponent<BaseButton>().SetSelect(type == LeaderBoardType.TYPE_TOTAL_SCORE);
		btnTotalStar.GetComponent<BaseButton>().SetSelect(type == LeaderBoardType.TYPE_TOTAL_STAR);
	}

    private void OnCloseClick()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogLeaderBoard.ACTION_CLOSE);
        }
        Close();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCloseClick();
        }
    }

    /// <summary>
    /// Bound through the Message attribute to SC_GET_LEADER_BOARD replies and called once for each
    /// reply.
    /// </summary>
    [Message(MessageConst.SC_GET_LEADER_BOARD)]
    public void OnGetLeaderBoard(SCGetLeaderBoard sCGetLeaderBoard)
    {
        AppUtils.Log("OnGetLeaderBoard");
        if(sCGetLeaderBoard.IsSuccess())
        {
            if(sCGetLeaderBoard.IsSuccess())
            {
                DisplayData(sCGetLeaderBoard);
            }
            else
            {
                new Toast(sCGetLeaderBoard.msg).Show();
            }
        }
        else
        {
            // A failed reply shows a fixed toast and leaves the spinner on and that tab's lists
            // empty.
            new Toast("Cannot fetch data from server!").Show();
        }
    }

    private void DisplayData(SCGetLeaderBoard sCGetLeaderBoard)
    {
        // A late reply for an earlier tab is dropped, so it cannot replace the current tab's rows.
        if (sCGetLeaderBoard.type != currentType)
        {
            return;
        }
        // The spinner goes off on the first matching reply, whether global or local, while the
        // other list may still be empty.
        loading.SetActive(false);
        // Only the list named by the reply is cleared and refilled, so the global and local
        // replies can arrive in either order.
        if(sCGetLeaderBoard.global)
        {
            AppUtils.RemoveAllChild(listGlobal);
            myItemGlobal.gameObject.SetActive(true);
        }
        else
        {
            AppUtils.RemoveAllChild(listLocal);
            myItemLocal.gameObject.SetActive(true);
        }
        // With no myItem, the own row is still made visible but keeps whatever it showed before.
        if(sCGetLeaderBoard.myItem != null)
        {
            if(sCGetLeaderBoard.global)
            {
                myItemGlobal.ParseData(sCGetLeaderBoard.myItem, sCGetLeaderBoard.type);
            }
            else
            {
                myItemLocal.ParseData(sCGetLeaderBoard.myItem, sCGetLeaderBoard.type);
            }
        }
        if(sCGetLeaderBoard.list != null && sCGetLeaderBoard.list.Count > 0)
        {
            foreach(LeaderBoardItemInfo info in sCGetLeaderBoard.list)
            {
                // Each entry clones the row prefab and moves it under the matching list through
                // transform.parent, which keeps world scale. The local scale is therefore reset
                // right after the move.
                var itemTemp = Instantiate(item).GetComponent<LeaderBoardItem>();
                if(sCGetLeaderBoard.global)
                {
                    itemTemp.transform.parent = listGlobal.transform;
                }
                else
                {
                    itemTemp.transform.parent = listLocal.transform;
                }
                
                itemTemp.transform.localScale = Vector2.one;
                itemTemp.ParseData(info, sCGetLeaderBoard.type);
            }
        }
        
    }
    
}
