/*
 * A stationary enemy that bobs up and down from its starting spot, hurts the player when stomped,
 * and when killed sinks back to rest before it is destroyed. Start records the resting position
 * that both the looping bob and the death sink return to. Walk schedules the bob after a random
 * delay. The pause handler pauses and resumes the same sequence that EnemyDie kills.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EnemyFlower : Enemy
{
    public float moveToY = 2f;
    public string animRun = "EnemyFlower";
    public string animDie = "EnemyFlowerDie";

    private Vector2 normalPos;
    private Sequence sequence;

    public override void Start()
    {
        // Captured once; every tween in this class moves relative to this height.
        normalPos = transform.position;
        base.Start();
    }

    public override void Walk()
    {
        if (died) return;

        StartCoroutine(DelayToWalk());
    }

    void Update()
    {
    }

    IEnumerator DelayToWalk()
    {
        // A random 0–2 second delay keeps flowers that start together out of step. died is checked
        // again afterwards because the enemy may have been killed while waiting.
        yield return new WaitForSeconds(AppUtils.RandomFloat(0f, 2f));
        if (died) yield break;

        animator.Play(animRun);
        currentVelocity = new Vector2(0, walkVelocity.y);

        // One cycle lasts 7 seconds: rise by moveToY over 2s, hold at the top for 1s (a tween to
        // the same height), sink over 2s, then rest for 2s. With moveToY 2 and a start y of 0, the
        // flower goes 0→2, stays, 2→0, stays.
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOMoveY(normalPos.y + moveToY, 2f));
        sequence.Append(transform.DOMoveY(normalPos.y + moveToY, 1f));
        sequence.Append(transform.DOMoveY(normalPos.y, 2f));
        sequence.Append(transform.DOMoveY(normalPos.y, 2f));
        // 1000000 loops of 7 seconds comes to roughly 81 days, so the bob does not stop within a
        // level.
        sequence.SetLoops(1000000);
        sequence.Play();
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // A stomp does not kill this enemy; it damages the player instead.
        player.HitByEnemy();
    }

    public override bool EnemyDie(int directDie = 1)
    {
        if (died) return false;

        died = true;
        GetCollider2D().enabled = false;
        character.enabled = false;

        animator.Play(animDie);

        // The bob is killed first so it cannot fight the 1-second tween back to rest. The object
        // is destroyed when that tween completes.
        if (sequence != null) sequence.Kill();
        transform.DOMoveY(normalPos.y, 1f).OnComplete(() => {
            Destroy(gameObject);
        });

        KillOneEnemy();

        return true;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
    }

    #region event
    [Event(EventConst.GAME_PAUSE)]
    public void EventGamePause(GamePauseEvent evt)
    {
        // Pausing only acts while the game is in PLAY, and resuming only while it is in PAUSE, so
        // a repeated event of the same kind does nothing.
        if (GameManager.game.state == GameState.PLAY)
        {
            if (evt.pause)
            {
                if (sequence != null && sequence.IsPlaying())
                {
                    sequence.Pause();
                }
            }
        }
        else if (GameManager.game.state == GameState.PAUSE)
        {
            if (!evt.pause)
            {
                if (sequence != null && !sequence.IsPlaying())
                {
                    sequence.Play();
                }
            }
        }
    }
    #endregion
}
