/*
 * Outgoing snapshot of a player's progress and purchases. User.SaveToRemote fills each field
 * before sending it.
 */
using UnityEngine;

[MessageAttribute(MessageConst.CS_SAVE_PLAYER_INFO)]
public class CSSavePlayerInfo : MessageOut
{
    public string playerId;
    public string name;
    public int appVersion;
    public int platform;
    public long collectedCoin;
    public int destroyedBlock;
    public int killedEnemy;
    public int buyPower, buyBullet, buyShowHiddenBlock;
    public long coin;
    public int totalScore, totalStar, lastLevelUnlock;
}
