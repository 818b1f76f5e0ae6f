/*
 * Leaping enemy that stays still until Run, then jumps with velocityJump under 30% gravity; when
 * it drops below its start height it snaps back to that height at a random x within 2 of the
 * start, waits 2 seconds and leaps again with each component scaled by a random 0.8 to 1.2. A
 * stomp kills it and it then falls under full gravity; direction changes are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCaChim : Enemy
{
    private Vector2 startPos;
    public Vector2 velocityJump = new Vector2(-2, 20);
    private bool waitingToJump;


    public override void Start()
    {
        base.Start();
        startPos = transform.position;
        currentVelocity = Vector2.zero;
        waitingToJump = false;
    }

    public override void Run()
    {
        if (died)
            return;
        if (running)
            return;

        base.Run();

        currentVelocity = velocityJump;
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (!died && running)
            {
                // No gravity while waiting keeps it resting at start height.
                if (!waitingToJump)
                    currentVelocity.y = currentVelocity.y + GameManager.game.gravity * 0.3f * Time.deltaTime;

                // nháy trở về vị trí ban đầu
                if (transform.position.y < startPos.y)
                {
                    // Placing it exactly at startPos.y stops the strictly-below test from firing
                    // again next frame.
                    transform.position = new Vector2(startPos.x + AppUtils.RandomFloat(-2, 2), startPos.y);
                    currentVelocity = Vector2.zero;
                    // chờ
                    waitingToJump = true;
                    // Keeps only one DelayToJump pending.
                    StopAllCoroutines();
                    StartCoroutine(DelayToJump());
                }

                transform.position += currentVelocity * Time.deltaTime;
            }

            if (runEffectDie)
            {
                StopAllCoroutines();
                currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;
                if (currentVelocity.y < GameManager.game.minVelocityY)
                    currentVelocity.y = GameManager.game.minVelocityY;

                transform.position += currentVelocity * Time.deltaTime;
                // ra khoi man hinh
                if (GetScreenPos().y < -5)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public override void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {
        //do nothing
    }

    IEnumerator DelayToJump()
    {
        yield return new WaitForSeconds(2);
        // E.g. the default (-2,20) with factors 1.1 and 0.9 becomes (-2.2,18).
        currentVelocity = velocityJump * new Vector2(AppUtils.RandomFloat(0.8f, 1.2f), AppUtils.RandomFloat(0.8f, 1.2f));
        waitingToJump = false;
    }

    public override void Walk()
    {
        if (died)
            return;

        animator.Play("EnemyCaChimFlap");
        currentVelocity = new Vector2(0, 0);
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died)
            return;

        died = true;
        animator.Play("EnemyCaChimDie");
        GetCollider2D().enabled = false;
        // No flip or launch: the fall starts from its current velocity.
        runEffectDie = true;
        StopAllCoroutines();
        KillOneEnemy();
    }
}
