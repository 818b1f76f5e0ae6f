/*
 * A stationary enemy that keeps facing the player and throws a TuyetBullet on a fixed rhythm. Run
 * starts the EffectFire loop and Update turns it toward the player every frame. The empty
 * ChangeDirect override stops the base collision handling from turning it, so
 * NguoiTuyetChangeDirect is the only thing that changes direct.
 */
using System.Collections;
using UnityEngine;

public class EnemyNguoiTuyet : Enemy
{
    public TuyetBullet bullet;
    public GameObject firePos;

    public override void Start()
    {
        base.Start();
        transform.position += new Vector3(0, 1f);
    }

    public override void Walk()
    {
        if (died) return;

        currentVelocity = Vector2.zero;
        animator.Play("NguoiTuyetIdle");
    }

    public override void Run()
    {
        if (died) return;

        if (running)
        {
            return;
        }

        base.Run();
        StopAllCoroutines();
        StartCoroutine(EffectFire());
    }

    IEnumerator EffectFire()
    {
        // One throw every 2.5 seconds: 0.5s of throw animation, then a bullet spawned at firePos
        // heading in the current facing, then a 2s rest. Outside PLAY both state checks skip the
        // throw, but the 2s wait still runs.
        while (!died && running)
        {
            if (!died && GameManager.game.state == GameState.PLAY)
            {
                animator.Play("NguoiTuyetNem");
                yield return new WaitForSeconds(0.5f);

                if (!died && GameManager.game.state == GameState.PLAY)
                {
                    animator.Play("NguoiTuyetIdle");

                    TuyetBullet tuyetBullet = Instantiate(bullet, transform.parent);
                    tuyetBullet.transform.position = firePos.transform.position;
                    tuyetBullet.Fire(direct);
                }
            }

            yield return new WaitForSeconds(2f);
        }
    }

    public override void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {
    }

    public void Update()
    {
        if (!died && GameManager.game.state == GameState.PLAY && GameManager.game.player != null)
        {
            // A turn happens when it faces left with the player to its right, or faces right with
            // the player to its left; an equal x never causes a turn.
            if (direct == -1 && transform.position.x < GameManager.game.player.transform.position.x)
            {
                NguoiTuyetChangeDirect();
            }
            else if (direct == 1 && transform.position.x > GameManager.game.player.transform.position.x)
            {
                NguoiTuyetChangeDirect();
            }
        }

        // The base per-frame logic runs after the facing check.
        base.Update();
    }

    public void NguoiTuyetChangeDirect()
    {
        if (died) return;

        direct = -direct;
        // Velocity is mirrored together with direct, although Walk leaves it at zero.
        currentVelocity.x = -currentVelocity.x;

        transform.localScale = new Vector2(direct, 1) * normalScale;
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died) return;

        died = true;
        animator.Play("NguoiTuyetDie");
        StartCoroutine(AnimDieComplete());
        if (GetCollider2D() != null) GetCollider2D().enabled = false;

        KillOneEnemy();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
