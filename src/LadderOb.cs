/*
 * Trigger side of a platform that tells the owning Ladder and the Player when the player lands on
 * or leaves ladderOb.
 */
using UnityEngine;
using DG.Tweening;

public class LadderOb : BaseBehaviour
{
    public Ladder ladder;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            // One rider at a time: further stay events are ignored until PlayerOut clears the
            // rider.
            if (ladder.IsPlayerIn())
            {
                return;
            }

            if (collision.gameObject.tag.Equals("Player"))
            {
                var player = collision.gameObject.GetComponent<Player>();
                // Counts as landing only when the player is grounded and its position is above
                // this object's centre.
                if (player.character.isGrounded && player.transform.position.y > transform.position.y)
                {
                    ladder.PlayerIn(player);
                    // The last argument is true for both waypoint types and FALL, and false for
                    // SEESAW and NON.
                    player.InLadder(true, gameObject, ladder.ladderType == Ladder.LadderType.MOVE_STEP || ladder.ladderType == Ladder.LadderType.MOVE_STEP_LOOP || ladder.ladderType == Ladder.LadderType.FALL);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                var player = collision.gameObject.GetComponent<Player>();
                player.InLadder(false, gameObject, ladder.ladderType == Ladder.LadderType.MOVE_STEP || ladder.ladderType == Ladder.LadderType.MOVE_STEP_LOOP || ladder.ladderType == Ladder.LadderType.FALL);

                ladder.PlayerOut();
            }
        }
    }
}
