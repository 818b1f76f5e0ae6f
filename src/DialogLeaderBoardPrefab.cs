using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;

[Prefab(name = "Prefabs/DialogLeaderBoard", siblingIndex = 100)]
public class DialogLeaderBoardPrefab : BaseDialog<DialogLeaderBoard, DialogLeaderBoardPrefab>
{
    public Button btnClose;
    public Text textUsers;
    public Text textHighScores;
    public Text textCoins;
    public Text textUsersUs;
    public Text textHighScoresUs;
    public Text textCoinsUs;

    /// <summary>
    /// Builds three parallel columns in usersList order. Rank is the position in that list; this
    /// method does no sorting.
    /// </summary>
    protected override void Prepare()
    {
        string users = "";
        string listHighScore = "";
        string listCoin = "";
        int rank = 1;
        // Both start at the local player, so the summary rows fall back to the player when no
        // listed user is higher.
        UserData sortScore = GameManager.me, sortCoin = GameManager.me;
        
        foreach (DataSnapshot user in FirebaseManager.Instance.usersList)
        {
            string value = user.GetRawJsonValue();
            UserData userData = GameManager.ParseJsonUser(value);

            // Entries that fail to parse are skipped and take no rank number.
            if (userData == null)
                continue;

            users += rank++ + ". " + userData.GetName() + "\n\n";

            listHighScore += AppUtils.FormatNumber(userData.totalScore) + "\n\n";

            listCoin += AppUtils.FormatNumber(userData.numCollectedCoin) + "\n\n";

            // Strictly greater, so on a tie the earlier entry, or the player, is kept.
            if(userData.totalScore > sortScore.totalScore)
            {
                sortScore = userData;
            }
            if (userData.numCollectedCoin > sortCoin.numCollectedCoin)
            {
                sortCoin = userData;
            }
        }

        textUsers.text = users;
        textHighScores.text = listHighScore;
        textCoins.text = listCoin;

        // The first line is the top scorer, the second the top coin holder.
        textUsersUs.text = sortScore.GetName() + "\n\n" + sortCoin.GetName();
        textHighScoresUs.text = AppUtils.FormatNumber(sortScore.totalScore);
        textCoinsUs.text = AppUtils.FormatNumber(sortCoin.numCollectedCoin);
    }

    protected override void Init()
    {
        btnClose.onClick.AddListener(OnClose);
    }

    void OnClose()
    {
        AdsManager.ShowInterstitial();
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
            OnClose();
        }
    }
}
