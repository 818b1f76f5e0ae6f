/*
 * Outgoing leaderboard request with paging fields; global starts as true.
 */
using UnityEngine;

[MessageAttribute(MessageConst.CS_GET_LEADER_BOARD)]
public class CSGetLeaderBoard : MessageOut
{
    public string playerId;
    public int type;
    public int page;
    public int pageSize;
    public string countryCode;
    public bool global = true;
}
