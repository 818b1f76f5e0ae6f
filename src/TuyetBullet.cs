/*
 * A thrown projectile that arcs under the game's gravity and damages the player on contact. After
 * a hit it drops away and is destroyed once it falls below the bottom of the screen. Fire launches
 * it and Update moves it while the game is in PLAY. The trigger handler switches it into the
 * harmless falling state by setting destroy.
 */
using UnityEngine;

public class TuyetBullet : MonoBehaviour
{
    public Vector3 velocity = new Vector3(10, 10);

    private bool firing = false;
    private bool destroy = false;

    public void Fire(int direct)
    {
        SoundManager.PlaySound(ESound.SNOWMAN);

        // Only leftward throws are randomised: x is mirrored and scaled by 0.8–1.2, and y is
        // scaled by 0.6–1.2. The default (10, 10) becomes anything from (-8, 6) to (-12, 12).
        // Rightward throws use velocity as set.
        if (direct == -1)
        {
            velocity = new Vector2(-velocity.x * AppUtils.RandomFloat(0.8f, 1.2f), velocity.y * AppUtils.RandomFloat(0.6f, 1.2f));
        }

        firing = true;
        destroy = false;
        // Mirrors the sprite horizontally for leftward throws.
        transform.localScale *= new Vector2(direct, 1f);
    }

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (firing && !destroy)
            {
                velocity.y += GameManager.game.gravity * Time.deltaTime;
                transform.position += velocity * Time.deltaTime;
            }
        }

        if (GameManager.game.state == GameState.PLAY)
        {
            if (destroy)
            {
                velocity.y += GameManager.game.gravity * Time.deltaTime;
                transform.position += velocity * Time.deltaTime;
            }
        }

        // Checked whatever the game state, so an off-screen bullet is removed even while paused.
        if (GetScreenPos().y < 0f)
        {
            Destroy(this.gameObject);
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
                    // Star or isNotDie players take no damage, but the bullet is spent either way.
                    if (!player.isStar && !player.isNotDie)
                    {
                        player.HitByEnemy();
                    }
                    destroy = true;
                    // Horizontal speed drops to a tenth and vertical speed to zero, so the bullet
                    // falls almost straight down; (-10, 10) becomes (-1, 0). Disabling the
                    // collider prevents any further hit.
                    velocity = new Vector2(velocity.x / 10f, 0f);
                    GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }

    }
}
