/*
 * Drives a platform's moving part, ladderOb, in a way chosen by ladderType: FALL drops it with
 * growing speed once a player steps on, MOVE_STEP tweens it back and forth along the moveSteps
 * waypoints, MOVE_STEP_LOOP cycles around them, and SEESAW tilts it toward the player's side.
 * LadderOb's trigger callbacks call PlayerIn and PlayerOut, which set the player and running
 * fields that Update reads. A pause event halts or resumes the current waypoint tween.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Platform piece whose motion depends on ladderType; the moving part is ladderOb, which is checked
/// against the screen, while this object is the one destroyed.
/// </summary>
public class Ladder : BaseBehaviour
{
    public enum LadderType
    {
        NON, FALL, MOVE_STEP, MOVE_STEP_LOOP, SEESAW
    }

    /// <summary>
    /// Waypoint tweens use only its magnitude, so the default (2, 2) gives about 2.83 units per
    /// second.
    /// </summary>
    public Vector3 velocity = new Vector3(2, 2);
    /// <summary>
    /// Only the y part is read: it is the lowest, most negative vertical speed a FALL platform may
    /// reach.
    /// </summary>
    public Vector3 minVelocity = new Vector3(-10, -10);
    public float seesawRotaionSpeed = 60;
    public GameObject[] moveSteps;

    public int moveStepDirect = 1;
    public LadderType ladderType;
    public LadderOb ladderOb;

    [HideInInspector]
    public bool running;

    Player player;
    private bool playerInLeft;
    Tween tween;

    public override void Start()
    {
        base.Start();
        if (ladderType == LadderType.FALL)
        {
            // Keeps only the y magnitude, pointing down, so the default (2, 2) becomes (0, -2);
            // falling waits until PlayerIn sets running.
            velocity = new Vector3(0, -velocity.y);
        }
        else if (ladderType == LadderType.MOVE_STEP || ladderType == LadderType.MOVE_STEP_LOOP)
        {
            running = true;
            // Snaps to the first waypoint before any tween (the last for a MOVE_STEP going back), so
            // moveSteps must hold at least one entry.
            ladderOb.transform.position = moveSteps[0].transform.position;
            if (ladderType == LadderType.MOVE_STEP)
            {
                if (moveStepDirect == 1)
                {
                    MoveToStep(0);
                }
                else
                {
                    ladderOb.transform.position = moveSteps[moveSteps.Length - 1].transform.position;
                    MoveToStep(moveSteps.Length - 1);
                }
            }
            else if (ladderType == LadderType.MOVE_STEP_LOOP)
            {
                MoveToStep(0);
            }
        }
    }

    /// <summary>
    /// Picks the waypoint after stepIndex, tweens ladderOb there in distance divided by speed
    /// seconds, and calls itself on completion. With three steps and direction 1 from 0, next is 1,
    /// then 2, which flips direction to -1, then 1, then 0, which flips it back.
    /// </summary>
    private void MoveToStep(int stepIndex)
    {
        var nextStepIndex = 0;

        if (ladderType == LadderType.MOVE_STEP)
        {
            nextStepIndex = stepIndex + moveStepDirect;
            if (nextStepIndex == moveSteps.Length - 1)
            {
                moveStepDirect = -1;
            }
            if (nextStepIndex == 0)
            {
                moveStepDirect = 1;
            }
        }
        else if (ladderType == LadderType.MOVE_STEP_LOOP)
        {
            nextStepIndex = stepIndex + moveStepDirect;
            if (nextStepIndex == moveSteps.Length)
            {
                nextStepIndex = 0;
            }
            if (nextStepIndex == -1)
            {
                nextStepIndex = moveSteps.Length - 1;
            }
        }

        var step = moveSteps[stepIndex];
        var nextStep = moveSteps[nextStepIndex];

        var speed = velocity.magnitude;
        var distance = (step.transform.position - nextStep.transform.position).magnitude;
        var runTime = distance / speed;

        // tween always holds the newest leg, which is the one the pause handler acts on.
        tween = ladderOb.transform.DOMove(nextStep.transform.position, runTime).OnComplete(() => { MoveToStep(nextStepIndex); });
    }

    private void Update()
    {
        if (GameManager.game.state == GameState.PLAY && running)
        {
            if (ladderType == LadderType.FALL)
            {
                // Adds a sixth of the game gravity per second; the result is held no lower than
                // minVelocity.y.
                velocity.y += GameManager.game.gravity / 6 * Time.deltaTime;
                if (velocity.y < minVelocity.y)
                {
                    velocity.y = minVelocity.y;
                }
                ladderOb.transform.position += velocity * Time.deltaTime;

                // Destroyed once the platform drops below the bottom of the screen, but not while
                // the player rides it: the player is then a child of ladderOb and dies by falling.
                if (GetScreenPos().y < 0 && !IsPlayerIn())
                {
                    Destroy(gameObject);
                }
            }
            else if (ladderType == LadderType.SEESAW)
            {
                if (player != null && player.inLadder)
                {
                    // Turns by seesawRotaionSpeed degrees per second, positive when the player was
                    // left of centre, using last frame's side before refreshing it.
                    ladderOb.transform.eulerAngles = new Vector3(0, 0, ladderOb.transform.eulerAngles.z + seesawRotaionSpeed * Time.deltaTime * (playerInLeft ? 1 : -1));
                    playerInLeft = player.transform.position.x < ladderOb.transform.position.x;
                }
            }
        }
    }

    public bool IsPlayerIn()
    {
        return player != null;
    }

    /// <summary>
    /// Setting running makes a FALL platform start dropping on first contact; the landing side
    /// seeds the seesaw direction.
    /// </summary>
    public void PlayerIn(Player player)
    {
        running = true;
        this.player = player;
        playerInLeft = player.transform.position.x < ladderOb.transform.position.x;
    }

    public void PlayerOut()
    {
        player = null;
    }

    private Vector3 GetScreenPos()
    {
        return Camera.main.WorldToScreenPoint(ladderOb.transform.position);
    }

    #region Events

    /// <summary>
    /// Only the waypoint tween needs handling here, because FALL and SEESAW motion already stops
    /// when Update sees a state other than PLAY.
    /// </summary>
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

    #endregion
}
