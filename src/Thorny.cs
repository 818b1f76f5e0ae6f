/*
 * A spike hazard: during play it calls HitByEnemy on a Player that touches it and kills any Enemy
 * that touches it through EnemyDie(1).
 */
using UnityEngine;

public class Thorny : BaseBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                collision.gameObject.GetComponent<Player>().HitByEnemy();
            }
            else if (collision.gameObject.tag.Equals("Enemy"))
            {
                collision.gameObject.GetComponent<Enemy>().EnemyDie(1);
            }
        }
    }

}
