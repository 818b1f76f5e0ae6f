/*
 * A walking enemy that periodically turns into a ghost: it fades out, stays invisible for a while,
 * then fades back in. While inGhost is set it ignores stomps, player collisions and brick
 * collisions. Run starts the EffectMa cycle, which shares the inGhost flag with Walk.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EnemyMa : Enemy
{
    /// <summary>
    /// True from the start of a fade-out until the end of the fade-in; every collision override
    /// checks it.
    /// </summary>
    private bool inGhost = false;

    public override void Walk()
    {
        if (died) return;

        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
        animator.Play("MaRun");
        inGhost = false;
    }

    public override void Run()
    {
        if (died) return;

        if (running)
        {
            return;
        }

        base.Run();
        // Clears any earlier cycle so that only one EffectMa runs at a time.
        StopAllCoroutines();
        StartCoroutine(EffectMa());
    }

    IEnumerator EffectMa()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        while (!died && running)
        {
            // Each cycle waits 3 to 5 seconds, then spends 4 seconds as a ghost: 1s fading out, 2s
            // invisible, 1s fading in. The state is checked after the wait, so a cycle that comes
            // due outside PLAY is skipped and the wait starts again.
            yield return new WaitForSeconds(AppUtils.RandomFloat(3f, 5f));
            if (!died && GameManager.game.state == GameState.PLAY)
            {
                inGhost = true;
                spriteRenderer.DOFade(0f, 1f);
                yield return new WaitForSeconds(1f);
                yield return new WaitForSeconds(2f);
                spriteRenderer.DOFade(1f, 1f);
                yield return new WaitForSeconds(1f);
                inGhost = false;
            }
        }
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;
        // A ghost cannot be stomped; the call is ignored.
        if (inGhost) return;

        died = true;

        animator.Play("MaDie");
        StartCoroutine(AnimDieComplete());
        // The collider is disabled so that further contacts no longer reach the dying enemy.
        if (GetCollider2D() != null) GetCollider2D().enabled = false;

        KillOneEnemy();
    }

    public override void PlayerCollision(Player player)
    {
        if (inGhost) return;

        base.PlayerCollision(player);
    }

    public override void CollisionBrick(BaseBrick brick)
    {
        if (inGhost) return;

        base.CollisionBrick(brick);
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
