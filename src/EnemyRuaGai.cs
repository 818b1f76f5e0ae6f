/*
 * A walking enemy that cannot be stomped: landing on it hurts the player, and it turns around when
 * it meets another living enemy.
 */
using UnityEngine;

public class EnemyRuaGai : Enemy
{
    public override void Walk()
    {
        if (died) return;

        animator.Play("RuaGaiRun");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // There is no death path here; a stomp only damages the player.
        player.HitByEnemy();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (!died)
            {
                if (collision.gameObject.tag.Equals("Enemy"))
                {
                    Enemy enemy = collision.gameObject.GetComponent<Enemy>();
                    if (!enemy.died)
                    {
                        base.ChangeDirect();
                    }
                }
            }
        }
    }
}
