/*
 * Server reply to the leaderboard request: the requested type and scope, the page of rows, and the
 * caller's own row in myItem.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[MessageAttribute(MessageConst.SC_GET_LEADER_BOARD)]
public class SCGetLeaderBoard : MessageIn
{
    public int type;
    public bool global;
    public List<LeaderBoardItemInfo> list;
    public LeaderBoardItemInfo myItem;
}
