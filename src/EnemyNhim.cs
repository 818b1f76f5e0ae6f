/*
 * A walker that alternates every three seconds between a run state, where a stomp kills it, and a
 * fire state, where a stomp hurts the player. Walk restarts the ChangeState cycle. The pause
 * handler stops the cycle on pause and restarts it from the run state on resume, so a pause always
 * resets the phase.
 */
using System.Collections;
using UnityEngine;

public class EnemyNhim : Enemy
{
    private bool inFire = false;

    public override void Walk()
    {
        if (died) return;

        animator.Play("EnemyNhimRun");
        inFire = false;
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);

        StopAllCoroutines();
        StartCoroutine(ChangeState());
    }

    public IEnumerator ChangeState()
    {
        // A random 0–3 second offset keeps several of these from switching together. After it,
        // each state lasts 3 seconds.
        yield return new WaitForSeconds(AppUtils.RandomFloat(0f, 3f));

        while (!died)
        {
            yield return new WaitForSeconds(3f);
            // The loop ends for good if the game has left PLAY or the enemy has died; the pause
            // handler is what starts it again.
            if (GameManager.game.state != GameState.PLAY || died) yield break;
            animator.Play("EnemyNhimLua");
            inFire = true;

            yield return new WaitForSeconds(3f);
            if (GameManager.game.state != GameState.PLAY || died) yield break;
            animator.Play("EnemyNhimRun");
            inFire = false;
        }
    }

    #region event
    [Event(EventConst.GAME_PAUSE)]
    public void EventGamePause(GamePauseEvent evt)
    {
        // A dead hedgehog's only coroutine is its death completion, which must run on.
        if (died) return;

        if (GameManager.game.state == GameState.PLAY)
        {
            if (evt.pause)
            {
                // Stopping here discards the wait in progress, so inFire can stay set while the
                // game is paused.
                StopAllCoroutines();
            }
        }
        else if (GameManager.game.state == GameState.PAUSE)
        {
            if (!evt.pause)
            {
                // Resuming starts over in the run state with a new random offset instead of
                // continuing the interrupted phase.
                StopAllCoroutines();
                animator.Play("EnemyNhimRun");
                inFire = false;
                StartCoroutine(ChangeState());
            }
        }
    }
    #endregion

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // While on fire, a stomp damages the player and the enemy survives.
        if (inFire)
        {
            player.HitByEnemy();
        }
        else
        {
            died = true;

            animator.Play("EnemyNhimDie");
            StartCoroutine(AnimDieComplete());
            GetCollider2D().enabled = false;

            KillOneEnemy();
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
                        base.ChangeDirect();
                    }
                }
            }
        }
    }
}
