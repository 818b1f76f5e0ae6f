/*
 * Bomb enemy that never walks: Walk starts a looping DOTween bob from its current spot (up 0.5
 * over 0.8 s, down over 0.5 s), and its empty Update replaces the base per-frame movement and
 * death fall. Any player contact explodes it, hurting the player unless star; GAME_PAUSE events
 * pause and resume the bob.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyBom : Enemy
{
    private Sequence sequence;

    public override void Walk()
    {
        if (died)
            return;
        animator.Play("EnemyBomIdle");
        currentVelocity = Vector2.zero;

        Vector2 posFirst = transform.position;

        sequence = DOTween.Sequence();
        sequence.Append(transform.DOMoveY(posFirst.y + 0.5f, 0.8f));
        sequence.Append(transform.DOMoveY(posFirst.y, 0.5f));
        // A million loops keeps it bobbing for its lifetime; EnemyDie kills the sequence.
        sequence.SetLoops(1000000);
        sequence.Play();
    }

    public override void PlayerCollision(Player player)
    {
        if (died)
            return;

        if (player.isStar)
        {
            EnemyDie();
            return;
        }

        // The bomb explodes even when it hurts the player.
        player.HitByEnemy();
        EnemyDie();
    }

    public override bool EnemyDie(int directDie = 1)
    {
        if (died)
            return false;

        died = true;
        // No flip, launch or runEffectDie here, and nothing in this method removes the object.
        GetCollider2D().enabled = false;
        character.enabled = false;
        animator.Play("EnemyBomExplosion");
        if (sequence != null) sequence.Kill();

        KillOneEnemy();

        return true;
    }

    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY && !died)
        {
            if (collision.gameObject.tag.Equals("Enemy"))
            {
                if (!collision.gameObject.GetComponent<Enemy>().died)
                {
                    ChangeDirect();
                }
            }
        }
    }

    [EventAttribute("GAME_PAUSE")]
    public void EventGamePause(GamePauseEvent evt)
    {
        // Pausing is applied only in PLAY and resuming only in PAUSE; the IsPlaying checks avoid
        // pausing or playing twice.
        if (GameManager.game.state == GameState.PLAY)
        {
            if (evt.pause)
            {
                if (sequence != null)
                {
                    if (sequence.IsPlaying())
                    {
                        sequence.Pause();
                    }
                }
            }
        }
        else if (GameManager.game.state == GameState.PAUSE)
        {
            if (!evt.pause)
            {
                if (sequence != null)
                {
                    if (!sequence.IsPlaying())
                    {
                        sequence.Play();
                    }
                }
            }
        }
    }
}
