/*
 * Hopping enemy that idles until Run, then after each landing waits one second and jumps with
 * jumpVelocity, its x opposite in sign to direct; after maxNumJump jumps it turns around and waits
 * 0.8 seconds more. Update moves it through the CharacterController2D under gravity and removes it
 * off screen. A stomp plays the die animation and fades it out through AnimDieComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyEch : Enemy
{
    public Vector2 jumpVelocity = new Vector2(10, 10);
    public int maxNumJump;

    private bool jumping;
    private bool waitingForJump;
    private int numJump;

    public override void Start()
    {
        LoadEvents();
        this.animator = GetComponent<Animator>();
        this.normalScale = this.transform.localScale;
        // base.Start is skipped, so no Walk runs and direct follows the authored x scale sign.
        this.direct = this.transform.localScale.x > 0 ? 1 : -1;
        animator.Play("EchIdle");
    }

    public override void Run()
    {
        if (died)
            return;
        if (running)
            return;

        base.Run();

        currentVelocity = Vector2.zero;
    }

    IEnumerator DelayToJump()
    {
        yield return new WaitForSeconds(1);
        if (running && !died && waitingForJump)
        {
            // E.g. with maxNumJump 3, the fourth wake-up turns it first, and that jump starts the
            // next count of three.
            if (numJump == maxNumJump)
            {
                numJump = 0;
                ChangeDirect();
                yield return new WaitForSeconds(0.8f);
                // Rechecked because it may have died or been paused during the extra wait.
                if (!running || died) yield break;
            }

            waitingForJump = false;
            animator.Play("EchJump");
            jumping = true;
            numJump++;
            // E.g. direct -1 and the default (10,10) give (10,10).
            currentVelocity = jumpVelocity * new Vector2(-direct, 1);
        }
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (!died && running)
            {
                currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;

                if (character.isGrounded)
                {
                    currentVelocity = Vector2.zero;
                    if (jumping)
                    {
                        jumping = false;
                        animator.Play("EchIdle");
                    }

                    // waitingForJump stays true until the jump fires, so later grounded frames
                    // start no extra delay.
                    if (!waitingForJump)
                    {
                        waitingForJump = true;
                        StartCoroutine(DelayToJump());
                    }
                }

                character.move(currentVelocity * Time.deltaTime);

                // ra khoi man hinh
                if (GetScreenPos().y < 0)
                {
                    EnemyDieByOutScreen();
                }
            }

            if (runEffectDie)
            {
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

    public override void PlayerJumpOnTop(Player player)
    {
        if (died)
            return;

        died = true;
        animator.Play("EchDie");
        // No launch or runEffectDie: it stops where it is and AnimDieComplete removes it after a
        // second.
        StartCoroutine(AnimDieComplete());
        GetCollider2D().enabled = false;
        KillOneEnemy();
    }
}
