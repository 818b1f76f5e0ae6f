/*
 * Boss projectile that stays still until Fire, then moves at velocity each PLAY frame, damages the
 * player it touches and destroys itself then, or 1.5 seconds after firing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss2Bullet : BaseBehaviour
{
    private bool firing = false;
    public Vector3 velocity = new Vector2(15, 0);

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                collision.gameObject.GetComponent<Player>().HitByEnemy();
                // Stops the pending 1.5-second destroy before destroying now.
                StopAllCoroutines();
                Destroy(gameObject);
            }
        }
    }

    public void Fire(int direct)
    {
        SoundManager.PlaySound(ESound.ENEMY_SHOOT);
        // Only x is mirrored for direct -1, so the default (15,0) becomes (-15,0); the scale flip
        // below mirrors the sprite to match.
        if (direct == -1)
            velocity = new Vector2(-velocity.x, velocity.y);

        firing = true;
        StartCoroutine(DelayToDestroy());

        transform.localScale *= new Vector2(direct, 1);
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY && firing)
        {
            transform.position = transform.position + velocity * Time.deltaTime;
        }
    }

    IEnumerator DelayToDestroy()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}
