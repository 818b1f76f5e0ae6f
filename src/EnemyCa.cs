/*
 * Fish enemy that, once Run, swims back and forth along the moveSteps waypoints with chained
 * DOTween moves at walkVelocity's speed, facing each leg's direction, while spawning randomly
 * sized bubbles every 0.3 to 0.9 seconds. It ignores direction changes and hurts a player who
 * lands on it. On death it kills the tween and uses the base upside-down launch, which its own
 * Update animates until it leaves the screen. GAME_PAUSE events pause and resume the current leg.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCa : Enemy
{
    /// <summary>
    /// Needs at least two waypoints, since each leg reads the next or previous entry.
    /// </summary>
    public GameObject[] moveSteps;
    public SwimBubble swimBubble;

    public Vector3 minVelocity = new Vector3(-10, -10);

    private int moveStepDirect = 1;

    private Tween tween;

    public override void Start()
    {
        base.Start();
    }

    public override void Run()
    {
        if (died)
            return;
        if (running)
            return;

        base.Run();

        // Starts at the first waypoint, matching the first leg's starting point.
        transform.position = moveSteps[0].transform.position;
        moveStepDirect = 1;
        MoveToStep(0);
        StartCoroutine(EffectSwimBubble());
    }


    void MoveToStep(int stepIndex)
    {
        if (stepIndex >= moveSteps.Length - 1)
        {
            // With 3 waypoints the legs visit 0, 1, 2, 1, 0, 1 and so on: the last index turns the
            // walk back and index 0 turns it forward.
            moveStepDirect = -1;
        }
        else if (stepIndex == 0)
        {
            moveStepDirect = 1;
        }
        GameObject fromStep = moveSteps[stepIndex];
        GameObject toStep = moveSteps[stepIndex + moveStepDirect];
        // The completion callback captures this updated index as the next leg's start.
        stepIndex = stepIndex + moveStepDirect;
        float speed = walkVelocity.magnitude;

        // Duration is distance over speed, e.g. waypoints 6 units apart at walkVelocity (2,0) take
        // 3 seconds.
        float time = (fromStep.transform.position - toStep.transform.position).magnitude / speed;

        tween = transform.DOLocalMove(toStep.transform.localPosition, time).OnComplete(() =>
        {
            MoveToStep(stepIndex);
        });
        transform.localScale = new Vector2(toStep.transform.position.x > fromStep.transform.position.x ? 1 : -1, 1) * normalScale;
    }

    IEnumerator EffectSwimBubble()
    {
        while (!died)
        {
            yield return new WaitForSeconds(AppUtils.RandomFloat(0.3f, 0.9f));
            if (died)
                break;

            SwimBubble sb = Instantiate(swimBubble, transform.parent);
            // Bubbles are scaled 1 to 1.5 and placed within 0.1 of its x.
            sb.transform.localScale = Vector2.one * AppUtils.RandomFloat(1, 1.5f);
            sb.transform.position = transform.position + new Vector3(AppUtils.RandomFloat(-0.1f, 0.1f), 0);
            sb.Run();
        }
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            // This Update has no walking branch, so while alive only the tween moves it; on death
            // StopAllCoroutines ends the bubble loop.
            if (runEffectDie)
            {
                StopAllCoroutines();
                currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;
                if (currentVelocity.y < GameManager.game.minVelocityY)
                    currentVelocity.y = GameManager.game.minVelocityY;

                transform.position += currentVelocity * Time.deltaTime;
                // ra khoi man hinh
                if (GetScreenPos().y < 0)
                {
                    Destroy(gameObject);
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
        if (died)
            return;

        animator.Play("EnemyCaSwim");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died)
            return;

        player.HitByEnemy();
    }

    public override bool EnemyDie(int directDie = 1)
    {
        if (died)
            return false;
        if (tween != null)
            tween.Kill();

        return base.EnemyDie(directDie);
    }

    /// <summary>
    /// Empty, so markers and enemy contacts leave its path unchanged.
    /// </summary>
    public override void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {
        //do nothing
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
        if (GameManager.game.state == GameState.PLAY)
        {
            if (evt.pause)
            {
                if (tween != null)
                {
                    if (tween.IsPlaying())
                    {
                        tween.Pause();
                    }
                }
            }
        }
        else if (GameManager.game.state == GameState.PAUSE)
        {
            if (!evt.pause)
            {
                if (tween != null)
                {
                    if (!tween.IsPlaying())
                    {
                        tween.Play();
                    }
                }
            }
        }
    }
}
