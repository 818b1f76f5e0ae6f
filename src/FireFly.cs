/*
 * Moves a hazard back and forth along the positions of the moveSteps objects, using one DOTween
 * move per segment, and calls HitByEnemy on a Player it touches during play. Start snaps it to the
 * first step and waits a random 0 to 2 seconds. MoveToStep then begins a chain in which each
 * finished tween starts the next one, and the sprite flips vertically to match the direction of
 * travel. The current tween is kept in a field so the pause event handler can stop and resume it.
 */
using DG.Tweening;
using UnityEngine;

public class FireFly : BaseBehaviour
{
    public Vector3 minVelocity = new Vector3(-10, -10);
    public Vector3 velocity = new Vector2(2, 2);
    public GameObject[] moveSteps;
    private int moveStepDirect = 1;

    private Tween tween;
    private Vector2 normalScale;
    public override void Start()
    {
        base.Start();

        normalScale = transform.localScale;
        transform.position = moveSteps[0].transform.position;
        moveStepDirect = 1;
        StartCoroutine(DelayToRun());
    }

    private System.Collections.IEnumerator DelayToRun()
    {
        yield return new WaitForSeconds(AppUtils.RandomFloat(0, 2));
        MoveToStep(0);
    }

    private void MoveToStep(int stepIndex)
    {
        // Direction turns at the ends: the last index sends it back (-1) and index 0 sends it
        // forward (+1), so with three steps the indices run 0,1,2,1,0,1 and so on; at least two
        // steps are needed.
        if (stepIndex >= moveSteps.Length - 1)
        {
            moveStepDirect = -1;
        }
        else if (stepIndex == 0)
        {
            moveStepDirect = 1;
        }

        GameObject fromStep = moveSteps[stepIndex];
        GameObject toStep = moveSteps[stepIndex + moveStepDirect];
        stepIndex += moveStepDirect;

        float speed = velocity.magnitude;
        // Duration is distance divided by speed, which keeps the speed constant: velocity (2,2)
        // has a magnitude of about 2.83, so a segment of 5.66 units takes 2 seconds.
        float time = (fromStep.transform.position - toStep.transform.position).magnitude / speed;
        tween = transform.DOMove(toStep.transform.position, time).OnComplete(()=>
        {
            MoveToStep(stepIndex);
        });
        // The Y scale becomes -1 whenever the next step is not higher than the current one, and
        // the sign multiplies the scale saved in Start.
        transform.localScale = new Vector2(1, toStep.transform.position.y > fromStep.transform.position.y ? 1 : -1) * normalScale;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                collision.gameObject.GetComponent<Player>().HitByEnemy();
            }
        }
    }

    [Event("GAME_PAUSE", true)]
    public void EventGamePause(GamePauseEvent evt)
    {
        if (GameManager.game.state == GameState.PLAY && evt.pause)
        {
            if (tween != null && tween.IsPlaying())
            {
                tween.Pause();
            }
        }
        else if (GameManager.game.state == GameState.PAUSE && !evt.pause)
        {
            if (tween != null && !tween.IsPlaying())
            {
                tween.Play();
            }
        }
    }
}
