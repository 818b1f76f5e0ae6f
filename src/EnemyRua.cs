/*
 * A walker that hides in its shell when stomped and can then be kicked into a fast slide that
 * kills other enemies. Its state is two flags: inShell after the first stomp, and isClear while
 * the shell is sliding. PlayerJumpOnTop and PlayerCollision move it between these states, and
 * OutShell returns it to walking after timeInShell. OnTriggerEnter2D applies the sliding shell's
 * effect on other enemies and on water.
 */
using System.Collections;
using UnityEngine;

public class EnemyRua : Enemy
{
    /// <summary>
    /// Sliding speed; x is multiplied by the kick direction.
    /// </summary>
    public Vector2 clearVelocity = new Vector2(12f, 0.0f);
    public float timeInShell = 5f;

    private bool inShell = false;
    private bool isClear = false;

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // Stomp cycle: walking becomes a stopped shell, a stopped shell is kicked away from the
        // player, and a sliding shell is stopped again.
        if (inShell)
        {
            if (isClear)
            {
                isClear = false;
                currentVelocity = Vector2.zero;
            }
            else
            {
                ClearRua(player);
            }
        }
        else
        {
            inShell = true;
            animator.Play("EnemyRuaInShell");
            currentVelocity = Vector2.zero;
            // The timer starts only at the first stomp and is not restarted by kicks or stops. The
            // enemy therefore walks again timeInShell seconds after entering the shell, whatever
            // it is doing at that moment.
            StartCoroutine(OutShell());
        }
    }

    public override void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {
        if (changeDirect != null)
        {
            // Direction changes flagged clearAble are ignored while it is in the shell; all others
            // still go to the base.
            if (changeDirect.clearAble && inShell) return;
        }

        base.ChangeDirect(changeDirect);
    }

    IEnumerator OutShell()
    {
        yield return new WaitForSeconds(timeInShell);

        isClear = false;
        inShell = false;
        Walk();
    }

    public override void Walk()
    {
        animator.Play("EnemyRuaRun");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    private void ClearRua(Player player)
    {
        isClear = true;

        // The shell is sent away from the player. A player at x 5 and a shell at x 3 give direct
        // -1 and velocity (-12, 0) with the default clearVelocity.
        if (player.transform.position.x > transform.position.x)
        {
            direct = -1;
        }
        else
        {
            direct = 1;
        }

        transform.localScale = new Vector2(direct, 1) * normalScale;

        currentVelocity = new Vector2(clearVelocity.x * direct, clearVelocity.y);
    }

    public override void PlayerCollision(Player player)
    {
        if (!died)
        {
            BaseSprite.CollisionDirect collisionDirect = player.GetCollisionDirect(this);
            // On a top hit, a star player kills it; otherwise the hit counts as a stomp. In both
            // cases the player bounces.
            if (collisionDirect == BaseSprite.CollisionDirect.TOP)
            {
                if (player.isStar)
                {
                    EnemyDie();
                }
                else
                {
                    PlayerJumpOnTop(player);
                }
                player.PlayerJumpAfterCollisionEnemy();
            }
            else
            {
                if (player.isStar)
                {
                    EnemyDie();
                }
                else
                {
                    // Side contact: a sliding shell or a walking enemy hurts the player, while a
                    // stopped shell is kicked instead.
                    if (inShell)
                    {
                        if (isClear)
                        {
                            player.HitByEnemy();
                        }
                        else
                        {
                            ClearRua(player);
                        }
                    }
                    else
                    {
                        player.HitByEnemy();
                    }
                }
            }
        }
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
                        // A sliding shell kills any living enemy it touches and passes the sign of
                        // its x velocity as the death direction. A walking one turns around, and a
                        // stopped shell does neither.
                        if (isClear)
                        {
                            if (currentVelocity.x > 0f)
                            {
                                enemy.EnemyDie(1);
                            }
                            else
                            {
                                enemy.EnemyDie(-1);
                            }
                        }
                        else
                        {
                            if (!inShell)
                            {
                                base.ChangeDirect();
                            }
                        }
                    }
                }
                else if (collision.gameObject.tag.Equals("Water"))
                {
                    // Water ends it in any state, including while sliding.
                    EnemyDieByOutScreen();
                }
            }
        }
    }
}
