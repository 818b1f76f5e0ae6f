/*
 * An enemy that waits at moveFrom and, once the player comes within distanceXToRun horizontally,
 * swims to moveTo and back in a loop while giving off bubbles. Run starts the bubble coroutine,
 * and Update builds the swim sequence the first time the player is near. The same sequence is
 * stored in tween so EnemyDie and the pause handler can kill, pause and resume it. Stomping it
 * hurts the player instead of killing it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class EnemyFlyCa : Enemy
{
    public SwimBubble swimBubble;
    public Vector3 minVelocity = new Vector3(-10f, -10f);
    public float distanceXToRun = 3f;

    private Sequence sequence;

    public GameObject moveFrom, moveTo;

    private Tween tween;
    /// <summary>
    /// Set once the swim sequence exists, so the sequence is built at most once per enemy.
    /// </summary>
    private bool runFly;

    public override void Start()
    {
        base.Start();
        transform.position = moveFrom.transform.position;
    }

    IEnumerator EffectSwimBubble()
    {
        while (!died)
        {
            // A bubble appears every 0.3 to 0.9 seconds, scaled 1 to 1.5 and shifted up to 0.1
            // units sideways. died is checked again after each wait.
            yield return new WaitForSeconds(AppUtils.RandomFloat(0.3f, 0.9f));
            if (died) yield break;

            SwimBubble bubble = Instantiate(swimBubble, transform.parent);
            bubble.transform.localScale = Vector2.one * AppUtils.RandomFloat(1f, 1.5f);
            bubble.transform.position = transform.position + new Vector3(AppUtils.RandomFloat(-0.1f, 0.1f), 0);
            bubble.Run();
        }
    }

    public override void Run()
    {
        if (died) return;

        if (running)
        {
            return;
        }

        base.Run();
        StartCoroutine(EffectSwimBubble());
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            // Both bounds are strict: with distanceXToRun 3 and the enemy at x 10, any player x
            // strictly between 7 and 13 starts the swim.
            if (GameManager.game.player.transform.position.x > transform.position.x - distanceXToRun &&
                GameManager.game.player.transform.position.x < transform.position.x + distanceXToRun)
            {
                if (!runFly)
                {
                    runFly = true;
                    float distance = (moveTo.transform.position - moveFrom.transform.position).magnitude;
                    float speed = walkVelocity.magnitude;
                    // Travel time keeps the speed at walkVelocity's magnitude. A 6-unit path at
                    // speed 2 takes 3 seconds each way, so one loop lasts 3 + 1 + 3 + 2 = 9
                    // seconds including the pauses at each end.
                    float time = distance / speed;
                    sequence = DOTween.Sequence();
                    sequence.Append(transform.DOMove(moveTo.transform.position, time));
                    sequence.Append(transform.DOMove(moveTo.transform.position, 1f));
                    sequence.Append(transform.DOMove(moveFrom.transform.position, time));
                    sequence.Append(transform.DOMove(moveFrom.transform.position, 2f));
                    sequence.SetLoops(1000000);
                    sequence.Play();
                    // Aliased so that EnemyDie and the pause handler act on this sequence.
                    tween = sequence;
                }
            }
        }
    }

    private Vector3 GetScreenPos()
    {
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    public override void Walk()
    {
        if (died) return;

        animator.Play("EnemyFlyCaRun");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        player.HitByEnemy();
    }

    public override bool EnemyDie(int directDie = 1)
    {
        if (died) return false;

        // Stops the swim before the base death so the sequence no longer drives the transform.
        if (tween != null) tween.Kill();

        return base.EnemyDie(directDie);
    }

    #region event
    [Event(EventConst.GAME_PAUSE)]
    public void EventGamePause(GamePauseEvent evt)
    {
        // Pausing only acts during PLAY and resuming only during PAUSE.
        if (GameManager.game.state == GameState.PLAY)
        {
            if (evt.pause)
            {
                if (tween != null && tween.IsPlaying())
                {
                    tween.Pause();
                }
            }
        }
        else if (GameManager.game.state == GameState.PAUSE)
        {
            if (!evt.pause)
            {
                if (tween != null && !tween.IsPlaying())
                {
                    tween.Play();
                }
            }
        }
    }
    #endregion
}
