/*
 * Further message names, grouped by feature. Each value equals its constant's name, and a CS_
 * request is usually paired with an SC_ reply. These names are separate from MessageConst.
 * ConnectionManager only routes a name once some message class's MessageAttribute uses it.
 */
using System;

/// <summary>
///  Overview: This class contain all constants message name in game. 
/// </summary> 
public class MessageName
{
    #region Initial
    public const String CS_INIT = "CS_INIT";
    public const String SC_INIT = "SC_INIT";
    #endregion
    #region Login

    public const String CS_ACTIVE_USER = "CS_ACTIVE_USER";
    public const String SC_ACTIVE_USER = "SC_ACTIVE_USER";

    #endregion

    #region Update
    public const string CS_UPDATE_PARAM = "CS_UPDATE_PARAM";
    public const string SC_UPDATE_PARAM = "SC_UPDATE_PARAM";

    #endregion

    #region Rank
    public const string CS_GET_TOP_RANK = "CS_GET_TOP_RANK";
    public const string SC_GET_TOP_RANK = "SC_GET_TOP_RANK";

    public const string CS_GET_MY_RANK = "CS_GET_MY_RANK";
    public const string SC_GET_MY_RANK = "SC_GET_MY_RANK";
    #endregion

    #region UserLog
    /// <summary>
    /// User logging has a request name but no SC_ reply name.
    /// </summary>
    public const string CS_USER_LOG = "CS_USER_LOG";
    #endregion

    #region Local Data

    /// <summary>
    /// A local coin update has only an SC_ name, with no CS_ request.
    /// </summary>
    public const string SC_LOCAL_UPDATE_COIN = "SC_LOCAL_UPDATE_COIN";
    #endregion

    #region Room
    public const string CS_JOIN_ROOM = "CS_JOIN_ROOM";
    public const string SC_JOIN_ROOM = "SC_JOIN_ROOM";
    /// <summary>
    /// The _NOTIFY names sit beside the room requests but have no CS_ twin of their own.
    /// </summary>
    public const string SC_JOIN_ROOM_NOTIFY = "SC_JOIN_ROOM_NOTIFY";

    public const string CS_LEAVE_ROOM = "CS_LEAVE_ROOM";
    public const string SC_LEAVE_ROOM = "SC_LEAVE_ROOM";
    public const string SC_LEAVE_ROOM_NOTIFY = "SC_LEAVE_ROOM_NOTIFY";

    public const string CS_BROADCAST_ROOM = "CS_BROADCAST_ROOM";
    /// <summary>
    /// Broadcast requests pair only with a notify name, not with a direct SC_ reply.
    /// </summary>
    public const string SC_BROADCAST_ROOM_NOTIFY = "SC_BROADCAST_ROOM_NOTIFY";

    public const string CS_FINISH_ACTION_ROOM = "CS_FINISH_ACTION_ROOM";
    public const string SC_FINISH_ACTION_ROOM_NOTIFY = "SC_FINISH_ACTION_ROOM_NOTIFY";

    public const string CS_BLOCK_JOIN_ROOM = "CS_BLOCK_JOIN_ROOM";
    public const string SC_BLOCK_JOIN_ROOM = "SC_BLOCK_JOIN_ROOM";

    public const string CS_GET_RANDOM_BOT = "CS_GET_RANDOM_BOT";
    public const string SC_GET_RANDOM_BOT = "SC_GET_RANDOM_BOT";
    #endregion

    #region ELO
    public const string CS_UPDATE_ELO = "CS_UPDATE_ELO";
    public const string SC_UPDATE_ELO = "SC_UPDATE_ELO";
    #endregion

}
