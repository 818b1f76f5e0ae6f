/*
 * Fills one leaderboard row from a LeaderBoardItemInfo: formatted rank and stats, a fallback name,
 * a country flag loaded from Resources, and only the stat column that matches rankType. The local
 * player's row is tinted green, then ranks one to three recolor the rank text.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardItem : BaseBehaviour
{
    public Text textRank;
    public Text textName;
    public Text textCoin;
    public Text textDestroyedBlock;
    public Text textKilledEnemy;
    public Text textTotalScore;
    public Text textTotalStar;
    public GameObject viewCoin;
    public GameObject viewDestroyedBlock;
    public GameObject viewKilledEnemy;
    public GameObject viewTotalScore;
    public GameObject viewTotalStar;
    public Image imgFlag;

    public void ParseData(LeaderBoardItemInfo itemInfo, int rankType)
    {
        textRank.text = AppUtils.FormatSortNumber(itemInfo.rank);

        // A null or empty name is shown as GUEST.
        if (itemInfo.playerName != null && itemInfo.playerName.Length > 0)
            textName.text = itemInfo.playerName;
        else
            textName.text = "GUEST";

        textCoin.text = AppUtils.FormatNumber(itemInfo.coin);
        textDestroyedBlock.text = AppUtils.FormatNumber(itemInfo.destroyedBlock);
        textKilledEnemy.text = AppUtils.FormatNumber(itemInfo.killedEnemy);
        textTotalScore.text = AppUtils.FormatNumber(itemInfo.totalScore);
        textTotalStar.text = AppUtils.FormatNumber(itemInfo.totalStar);

        // Flags load from Resources/Images/Flag/<countryCode>, with def used when there is no
        // code. An unknown code makes Resources.Load return null, which leaves no sprite.
        if (itemInfo.countryCode == null || itemInfo.countryCode.Length == 0)
        {
            imgFlag.sprite = Resources.Load<Sprite>("Images/Flag/def");
        }
        else
        {
            imgFlag.sprite = Resources.Load<Sprite>("Images/Flag/" + itemInfo.countryCode);
        }

        // Exactly one column shows when rankType equals one of the five LeaderBoardType constants;
        // any other value hides all five.
        viewCoin.SetActive(rankType == DialogLeaderBoardPrefab.LeaderBoardType.TYPE_COIN);
        viewDestroyedBlock.gameObject.SetActive(rankType == DialogLeaderBoardPrefab.LeaderBoardType.TYPE_DESTROYED_BLOCK);
        viewKilledEnemy.gameObject.SetActive(rankType == DialogLeaderBoardPrefab.LeaderBoardType.TYPE_KILLED_ENEMY);
        viewTotalScore.gameObject.SetActive(rankType == DialogLeaderBoardPrefab.LeaderBoardType.TYPE_TOTAL_SCORE);
        viewTotalStar.gameObject.SetActive(rankType == DialogLeaderBoardPrefab.LeaderBoardType.TYPE_TOTAL_STAR);

        // When the local player has an id, itemInfo.playerId must be non-null here, because Equals
        // is called on it.
        if (GameManager.me.playerId != null && itemInfo.playerId.Equals(GameManager.me.playerId))
        {
            Color green = Color.green;
            textRank.color = green;
            textName.color = green;
            textCoin.color = green;
            textDestroyedBlock.color = green;
            textKilledEnemy.color = green;
            textTotalScore.color = green;
            textTotalStar.color = green;
        }

        // This runs after the green tint, so a top-three color wins. For example, the local player
        // ranked 2 gets a cyan rank but a green name and stats.
        if (itemInfo.rank == 1)
            textRank.color = new Color(1f, 1f, 0.1f);
        else if (itemInfo.rank == 2)
            textRank.color = new Color(0.1f, 1f, 1f);
        else if (itemInfo.rank == 3)
            textRank.color = new Color(0.1f, 1f, 0.1f);
    }
}
