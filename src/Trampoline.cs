/*
 * During play, a Player entering the trigger plays the parent's Trampoline animation and is
 * launched with forceVelocityY, which is 30 by default.
 */
using UnityEngine;

public class Trampoline : BaseBehaviour
{
    public float forceVelocityY = 30;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY && collision.gameObject.tag.Equals("Player"))
        {
            transform.parent.GetComponent<Animator>().Play("Trampoline");
            collision.gameObject.GetComponent<Player>().PlayerJumpInTrampoline(forceVelocityY);
        }
    }
}
