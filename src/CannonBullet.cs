/*
 * Cannon shot that flies straight after Fire and, on hitting the player or a wall, disables its
 * collider and drops under gravity; it is destroyed once its screen y falls below zero.
 */
using UnityEngine;

public class CannonBullet : MonoBehaviour
{
    public Vector3 velocity = new Vector2(10, 0);
    private bool firing = false;
    /// <summary>
    /// Set by the first hit; from then on the bullet only falls and ignores triggers.
    /// </summary>
    private bool destroy = false;

    public void Fire(int direct)
    {
        SoundManager.PlaySound(ESound.CANNON_FIRE);
        if (direct == -1)
            velocity = new Vector2(-velocity.x, velocity.y);

        firing = true;
        destroy = false;
        transform.localScale *= new Vector2(direct, 1);
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (firing && !destroy)
            {
                transform.position += velocity * Time.deltaTime;
            }
            if (destroy)
            {
                velocity.y += GameManager.game.gravity * Time.deltaTime;
                transform.position += velocity * Time.deltaTime;
            }
        }
        // This check runs in every game state, not only PLAY.
        if (GetScreenPos().y < 0)    //Ra khoi man hinh
        {
            Destroy(gameObject);
        }
    }

    private Vector3 GetScreenPos()
    {
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (firing && !destroy)
        {
            if (GameManager.game.state == GameState.PLAY)
            {
                if (collision.gameObject.tag.Equals("Player"))
                {
                    Player player = collision.gameObject.GetComponent<Player>();
                    // Star or isNotDie players are not hurt, but the bullet is still spent.
                    if (!player.isStar && !player.isNotDie)
                    {
                        player.HitByEnemy();
                    }
                    destroy = true;
                    // Keeps a tenth of the horizontal speed, e.g. 10 becomes 1, so it drops almost
                    // straight down.
                    velocity = new Vector2(velocity.x / 10, 0);
                    GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    if (collision.gameObject.layer == 9)    //wall or platform layer
                    {
                        // Colliders with this tag do not stop the bullet.
                        if (collision.gameObject.tag.Equals("CanonPlatformCollider"))
                            return;

                        destroy = true;
                        // A wall reverses and thirds the speed, e.g. 10 becomes about -3.33, a
                        // small bounce back before falling.
                        velocity = new Vector2(-velocity.x / 3, 0);
                        GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
            }
        }
    }
}
