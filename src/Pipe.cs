/*
 * Moves the player from an entry pipe to a linked exit pipe. While the player is inside a DOWN
 * pipe's trigger, the down button or arrow key starts PlayerIn. PlayerIn pauses the player, lowers
 * it half a unit at sorting order 0, and after a further second hands it to pipeOut.PlayerOut. The
 * exit places the player at its own position and, for FALL or UP, restores the saved sorting order
 * and returns the player to IDLE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pipe : BaseBehaviour
{
    public enum InType
    {
        NON, DOWN
    }

    public enum OutType
    {
        NON, UP, FALL
    }

    public Pipe pipeOut;
    public GameObject playerDisplay;
    public InType inType;
    public OutType outType;

    private bool playerInPipe;
    private bool playerGoingIn;
    private BaseButton btnDown;
    private int playerOrder;

    public override void Start()
    {
        base.Start();
        // Needs a scene object named ButtonMoveDown with a BaseButton, otherwise Start throws.
        btnDown = GameObject.Find("ButtonMoveDown").GetComponent<BaseButton>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (playerInPipe)
        {
            return;
        }
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                playerInPipe = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                playerInPipe = false;
            }
        }
    }

    private void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (playerInPipe)
            {
                if (inType == InType.DOWN)
                {
                    if (btnDown.GetKeyDown() || Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        PlayerIn();
                    }
                }
            }
        }
    }

    public void PlayerIn()
    {
        // A pipe with no exit, or one already taking the player in, ignores the down input.
        if (pipeOut == null || playerGoingIn)
        {
            return;
        }
        // Cleared only by DelayToOut, so repeated presses during the two-second transfer are
        // dropped.
        playerGoingIn = true;

        var player = GameManager.game.player;
        player.ChangeState(Player.PlayerState.PAUSE, false);

        if (inType == InType.DOWN)
        {
            // The player's sorting order is saved before being set to 0 so the exit pipe can put
            // it back.
            playerOrder = player.GetComponent<SpriteRenderer>().sortingOrder;
            player.GetComponent<SpriteRenderer>().sortingOrder = 0;
            player.transform.DOMoveY(transform.position.y - 0.5f, 1).OnComplete(() =>
            {
                StartCoroutine(DelayToOut());
            });
        }
    }

    IEnumerator DelayToOut()
    {
        yield return new WaitForSeconds(1);
        if (pipeOut != null)
        {
            pipeOut.PlayerOut(playerOrder);
        }
        playerGoingIn = false;
    }

    /// <summary>
    /// playerOrder comes from the entry pipe, because this pipe's own field is set only when it
    /// acts as an entry.
    /// </summary>
    public void PlayerOut(int playerOrder)
    {
        var player = GameManager.game.player;
        player.transform.position = transform.position;
        if (outType == OutType.FALL)
        {
            player.GetComponent<SpriteRenderer>().sortingOrder = playerOrder;
            player.ChangeState(Player.PlayerState.IDLE, false);
        }
        else if (outType == OutType.UP)
        {
            // UP rises to playerDisplay's height over one second and only then restores sorting
            // order and control.
            player.transform.DOMoveY(playerDisplay.transform.position.y, 1).OnComplete(() =>
            {
                player.GetComponent<SpriteRenderer>().sortingOrder = playerOrder;
                player.ChangeState(Player.PlayerState.IDLE, false);
            });
        }
    }
}
