/*
 * Server reply to a player save. Execute adopts the returned playerId locally when it differs from
 * the stored one, then clears the pending remote-update flag.
 */
using UnityEngine;

[MessageAttribute(MessageConst.SC_SAVE_PLAYER_INFO)]
public class SCSavePlayerInfo : MessageIn
{
    public string playerId;

    public override void Execute()
    {
        if (playerId != null && playerId.Length > 0)
        {
            // The local save runs only when the id is new or changed, so repeated replies with the
            // same id do not rewrite the stored profile.
            if (GameManager.me.playerId == null || GameManager.me.playerId.Length == 0 || !GameManager.me.playerId.Equals(playerId))
            {
                GameManager.me.playerId = playerId;
                GameManager.me.SaveToLocal(false);
            }
            // The flag is cleared only when a non-empty id came back, so an empty reply leaves the
            // save marked pending.
            GameManager.me.SetNeedUpdateRemote(false);
        }
    }
}
