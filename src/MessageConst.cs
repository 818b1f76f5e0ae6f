/*
 * Wire names of the socket messages, paired as CS_ for client-to-server and SC_ for
 * server-to-client. Each value equals its constant's name.
 */
using UnityEngine;

public class MessageConst
{
    public const string CS_INIT_SESSION = "CS_INIT_SESSION";
    public const string SC_INIT_SESSION = "SC_INIT_SESSION";

    public const string CS_SAVE_PLAYER_INFO = "CS_SAVE_PLAYER_INFO";
    public const string SC_SAVE_PLAYER_INFO = "SC_SAVE_PLAYER_INFO";

    public const string CS_GET_LEADER_BOARD = "CS_GET_LEADER_BOARD";
    public const string SC_GET_LEADER_BOARD = "SC_GET_LEADER_BOARD";
}
