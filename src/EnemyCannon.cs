/*
 * Stationary cannon that cannot be hurt: its death, bullet, stomp and contact handlers do nothing
 * and EnemyDie returns false, while Walk and Move are empty. Each frame it checks whether the
 * player's x is strictly between startFirePos and endFirePos; entering that range starts a loop
 * firing a CannonBullet from firePos every 3 seconds toward direct, and leaving stops it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCannon : Enemy
{
    public CannonBullet bullet;
    public GameObject firePos;
    public GameObject startFirePos;
    public GameObject endFirePos;
    private bool firing;

    public override void Walk()
    {
        if (died)
            return;
    }

    public override void Start()
    {
        // base.Start is skipped, so the authored scale is kept and direct follows its x sign.
        this.animator = GetComponent<Animator>();
        this.normalScale = this.transform.localScale;
        this.direct = this.transform.localScale.x > 0 ? 1 : -1;
        Walk();
    }

    void Update()
    {
        // Runs in every game state; the fire loop checks PLAY itself.
        if (GameManager.game.player != null)
        {
            float pos = GameManager.game.player.transform.position.x;
            if (startFirePos.transform.position.x < pos && endFirePos.transform.position.x > pos)
            {
                if (!firing)
                {
                    firing = true;
                    // Clears any earlier loop so only one fires.
                    StopAllCoroutines();
                    StartCoroutine(EffectFire());
                }
            }
            else
            {
                if (firing)
                {
                    firing = false;
                    StopAllCoroutines();
                }
            }
        }
    }

    public override void Run()
    {
        if (died)
            return;
        if (running)
            return;

        base.Run();
    }

    IEnumerator EffectFire()
    {
        while (!died && firing)
        {
            // Wait first: the first shot comes 3 seconds after entering the range, and leaving and
            // re-entering restarts that wait.
            yield return new WaitForSeconds(3);
            if (!died && GameManager.game.state == GameState.PLAY)
            {
                animator.Play("CannonFire");

                CannonBullet bul = Instantiate(bullet, transform.parent);
                bul.transform.position = firePos.transform.position;
                bul.Fire(this.direct);
            }
        }
    }

    public override void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {

    }

    public override void EnemyHitBullet(int directDie = 1)
    {
    }

    public override void PlayerJumpOnTop(Player player)
    {
        if (died)
            return;

    }

    public override void PlayerCollision(Player player)
    {
        if (died)
            return;
    }

    public override bool EnemyDie(int directDie = 1)
    {
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (died)
                return;
        }
    }

    protected override void Move()
    {
    }
}
