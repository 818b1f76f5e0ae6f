/*
 * Invisible trigger marker that, every PLAY physics step while an Enemy or Skill overlaps it, asks
 * that object to change direction, passing itself so the object can compare positions.
 */
using UnityEngine;

public class EnemyChangeDirect : BaseBehaviour
{
    public bool clearAble;

    public override void Start()
    {
        base.Start();
        GetComponent<SpriteRenderer>().enabled = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Enemy"))
            {
                collision.gameObject.GetComponent<Enemy>().ChangeDirect(this);
            }
            else if (collision.gameObject.tag.Equals("Skill"))
            {
                collision.gameObject.GetComponent<Skill>().ChangeDirect(this);
            }
        }
    }
}
