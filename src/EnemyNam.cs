/*
 * A plain walking enemy that dies when stomped and turns around when it touches another living
 * enemy.
 */
using UnityEngine;

public class EnemyNam : Enemy
{
    public override void Walk()
    {
        if (died) return;

        animator.Play("NamRun");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // Setting died first turns any repeated stomp during the death animation into a no-op.
        died = true;

        animator.Play("NamDie");
        StartCoroutine(AnimDieComplete());
        GetCollider2D().enabled = false;

        KillOneEnemy();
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
                    // Dead enemies are ignored, so a dying one does not turn this one around.
                    if (!enemy.died)
                    {
                        base.ChangeDirect();
                    }
                }
            }
        }
    }
}
