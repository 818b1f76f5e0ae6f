/*
 * Crab enemy that walks like the base enemy but falls with gravitySea, emits randomly sized
 * bubbles every 0.3 to 0.9 seconds from Walk onward, and hurts a player who lands on top instead
 * of dying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCua : Enemy
{
    public SwimBubble swimBubble;

    public override void Walk()
    {
        if (died)
            return;

        animator.Play("EnemyCuaRun");
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
        // Start calls Walk, so bubbles appear even before Run; each Walk call starts another loop.
        StartCoroutine(EffectSwimBubble());
    }

    IEnumerator EffectSwimBubble()
    {
        while (!died)
        {
            yield return new WaitForSeconds(AppUtils.RandomFloat(0.3f, 0.9f));
            if (died)
                break;

            SwimBubble sb = Instantiate(swimBubble, transform.parent);
            sb.transform.localScale = Vector2.one * AppUtils.RandomFloat(1, 1.5f);
            sb.transform.position = transform.position + new Vector3(AppUtils.RandomFloat(-0.1f, 0.1f), 0);
            sb.Run();
        }
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died)
            return;

        // The player still bounces, since PlayerCollision calls PlayerJumpAfterCollisionEnemy
        // after this.
        player.HitByEnemy();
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

    protected override void Move()
    {
        if (character.isGrounded)
        {
            currentVelocity.y = 0;
        }
        else
        {
            // The only change from the base Move: sea gravity replaces gravity.
            currentVelocity.y = currentVelocity.y + GameManager.game.gravitySea * Time.deltaTime;
            if (currentVelocity.y < GameManager.game.minVelocityY)
                currentVelocity.y = GameManager.game.minVelocityY;
        }

        character.move(currentVelocity * Time.deltaTime);
    }
}
