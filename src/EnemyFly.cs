/*
 * A flying enemy that shuttles back and forth along a chain of waypoint objects, dies when
 * stomped, and then falls under gravity until it leaves the bottom of the screen. Run places it on
 * the first waypoint and starts MoveToStep, which tweens to the neighbouring waypoint and calls
 * itself again on completion. The current tween is the one that death kills and the pause handler
 * pauses. After a stomp, Update takes over movement by applying the game's gravity to
 * currentVelocity.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyFly : Enemy
{
    /// <summary>
    /// Waypoints in path order. At least two are needed, since each step reads the neighbour at
    /// stepIndex plus or minus one.
    /// </summary>
    public GameObject[] moveSteps;
    public Vector3 minVelocity = new Vector3(-10f, -10f);

    private Tween tween;
    /// <summary>
    /// +1 while heading toward the last waypoint, -1 while heading back toward the first.
    /// </summary>
    private int moveStepDirect = 1;

    public override void Start()
    {
        base.Start();
    }

    public override void Run()
    {
        if (died) return;

        // Guard so that a repeated Run does not restart the path from the first waypoint.
        if (running)
        {
            return;
        }

        base.Run();
        transform.position = moveSteps[0].transform.position;
        moveStepDirect = 1;
        MoveToStep(0);
    }

    void MoveToStep(int stepIndex)
    {
        if (died) return;

        // Direction flips at either end, giving a ping-pong route: with three waypoints the
        // indices visited are 0, 1, 2, 1, 0, 1 and so on.
        if (stepIndex >= moveSteps.Length - 1)
        {
            moveStepDirect = -1;
        }
        else if (stepIndex == 0)
        {
            moveStepDirect = 1;
        }

        GameObject currentStep = moveSteps[stepIndex];
        GameObject nextStep = moveSteps[stepIndex + moveStepDirect];
        stepIndex = stepIndex + moveStepDirect;
        float speed = walkVelocity.magnitude;

        // Duration is distance divided by walkVelocity's magnitude, so speed stays constant
        // whatever the spacing: waypoints 6 units apart with walkVelocity (3, 0) take 2 seconds.
        float time = (currentStep.transform.position - nextStep.transform.position).magnitude / speed;

        // The callback captures the updated stepIndex, so the next call starts from the waypoint
        // just reached.
        tween = transform.DOMove(nextStep.transform.position, time).OnComplete(() => {
            MoveToStep(stepIndex);
        });

        // Turns the sprite toward the next waypoint; an equal x counts as facing left.
        transform.localScale = new Vector2(nextStep.transform.position.x > currentStep.transform.position.x ? 1 : -1, 1) * normalScale;
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (runEffectDie)
            {
                StopAllCoroutines();
                // Gravity accumulates each frame and is clamped at the game's minVelocityY, which
                // caps the fall speed.
                currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;
                if (currentVelocity.y < GameManager.game.minVelocityY)
                {
                    currentVelocity.y = GameManager.game.minVelocityY;
                }
                transform.position = transform.position + (currentVelocity * Time.deltaTime);

                if (GetScreenPos().y < 0f)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

    public override void Walk()
    {
        if (died) return;

        animator.Play("EnemyFlyFlap");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        // The fly does not hurt the player. It dies, stops its waypoint tween and hands movement
        // over to the fall in Update through runEffectDie.
        died = true;
        GetCollider2D().enabled = false;

        if (tween != null) tween.Kill();

        runEffectDie = true;
        StopAllCoroutines();
        KillOneEnemy();
    }

    public override bool EnemyDie(int directDie = 1)
    {
        if (died) return false;

        // The waypoint tween is stopped before the base death so it no longer moves the transform.
        if (tween != null) tween.Kill();

        return base.EnemyDie(directDie);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY && !died)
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

    #region event
    [Event(EventConst.GAME_PAUSE)]
    public void EventGamePause(GamePauseEvent evt)
    {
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
