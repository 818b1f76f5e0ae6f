/*
 * One leaderboard row as received inside SCGetLeaderBoard: the player's rank, identity, country
 * and the totals being compared.
 */
using UnityEngine;

public class LeaderBoardItemInfo
{
    public long rank;
    public string playerId;
    public string playerName;
    public long coin;
    public int destroyedBlock;
    public int killedEnemy;
    public int totalScore;
    public int totalStar;
    public string countryCode;
}
