/*
 * A bubble that, once Run is called, rises with growing upward speed while play is active, and
 * fades to 0.3 alpha over 1 to 2 seconds before destroying itself.
 */
using DG.Tweening;
using UnityEngine;

public class SwimBubble : BaseBehaviour
{
    private Vector2 velocity = Vector2.zero;
    public float gravityUp = 5;
    private bool running;

    void Update()
    {
        if (GameManager.game.state == GameState.PLAY && running)
        {
            // Upward speed grows by gravityUp each second, so with 5 the bubble moves at 5 units
            // per second after one second of play.
            velocity.y += gravityUp * Time.deltaTime;
            transform.position += new Vector3(0, velocity.y * Time.deltaTime);
        }
    }

    public void Run()
    {
        running = true;
        transform.GetComponent<SpriteRenderer>().DOFade(0.3f, AppUtils.RandomFloat(1, 2)).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
