/*
 * Boss that, once running, fires a Boss2Bullet from bulletPos toward its facing direction every
 * timeBetweenFire seconds until it dies, showing the fire animation for one second before going
 * back to the run animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Boss2 : Boss
{
    public Boss2Bullet bulletPrefab;
    public GameObject bulletPos;
    public float timeBetweenFire = 3;
    
    public override void Run()
    {
        if (died)
            return;
        if (running)
            return;

        base.Run();

        StartCoroutine(BossFire());
        animator.Play("BossRun");
    }

    IEnumerator BossFire()
    {
        while (!died)
        {
            // Waiting first means the default 3 puts the first shot 3 seconds after Run; outside
            // PLAY the shot is skipped.
            yield return new WaitForSeconds(timeBetweenFire);
            if (GameManager.game.state == GameState.PLAY)
            {
                animator.Play("BossFire");

                Boss2Bullet bullet = Instantiate(bulletPrefab, transform.parent);
                bullet.transform.position = bulletPos.transform.position;
                bullet.Fire(direct);

                yield return new WaitForSeconds(1);
                animator.Play("BossRun");
            }
        }
    }
}
