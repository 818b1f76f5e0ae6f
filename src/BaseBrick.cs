/*
 * Base behaviour for blocks that the player strikes from below. A block marked hide starts with
 * its renderer and collider off unless useBuyHiddenBlock is set. It is revealed by a head hit or
 * by a SHOW_HIDDEN_BLOCK event during play. PlayerHeadCollision reveals the block and then passes
 * the hit to the subclass's HandlerPlayerHeadCollision. BrickEnemyCollider fills dicEnemyCollision
 * with the enemies touching the block, and CheckCollisionEnemy notifies each of them when the
 * block is bumped.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public abstract class BaseBrick : BaseSprite {
	public SpriteRenderer spriteRenderer;
	public bool hide = false;
	public BaseSprite hideSprite;
	[HideInInspector]
	public Dictionary<Enemy, Enemy> dicEnemyCollision = new Dictionary<Enemy, Enemy> ();
	private Vector3 startPos;

	public override void Start () {
		base.Start ();
		// The rest position is taken once, so every bump in MoveBrick returns the block here, even
		// if it was hit again mid-bounce.
		startPos = transform.localPosition;
		if (hide && !GameManager.game.useBuyHiddenBlock) {
			spriteRenderer.enabled = false;
			GetCollider2D ().enabled = false;
		} else {
			HandlerShowHidden ();
		}
	}

	protected virtual void HandlerShowHidden () {
		spriteRenderer.enabled = true;
		GetCollider2D ().enabled = true;
		hideSprite.gameObject.SetActive (false);
	}

    public virtual bool IsCollisionAblePlayer(Player player) {
        Bounds bound = GetCollider2D().bounds;

        // This is true only when the player's collider centre x lies strictly inside the block's
        // horizontal extent. For example, a block centred at 5 with width 1 accepts a player
        // centre of 4.6 but not 5.5.
        if (bound.center.x + bound.size.x / 2 > player.GetCollider2D().bounds.center.x) {
            if (bound.center.x - bound.size.x / 2 < player.GetCollider2D().bounds.center.x) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

	public void PlayerHeadCollision (Player player) {
		if (hide) {
			spriteRenderer.enabled = true;
			GetCollider2D ().enabled = true;
			hideSprite.gameObject.SetActive (false);
			// Clearing the flag makes later hits skip the reveal.
			hide = false;
		}
		HandlerPlayerHeadCollision (player);
	}

	public virtual void HandlerPlayerHeadCollision (Player player) {

	}

	[Event("SHOW_HIDDEN_BLOCK", true)]
	public void EventShowHiddenBlock (ShowHiddenBlockEvent evt) {
		if (GameManager.game.state == GameState.PLAY) {
			HaveEventHandlerShowHindenBlock ();
		}
	}

	protected virtual void HaveEventHandlerShowHindenBlock () {
		HandlerShowHidden ();
	}

	protected void MoveBrick () {
		SoundManager.PlaySound (ESound.DAP_DAU_KO_VO_GACH, false);
		Sequence s = DOTween.Sequence ();
		s.Append (transform.DOLocalMove (transform.localPosition+new Vector3(0, 0.15f), 0.1f));
		s.Append (transform.DOLocalMove (startPos, 0.1f));
		s.Play ().OnComplete (()=> {
			transform.localPosition = startPos;
		});
		CheckCollisionEnemy ();
	}

	protected void CheckCollisionEnemy () {
		if (dicEnemyCollision.Count==0) {
			return;
		}
		// The loop runs over a copy of the values, so removing entries during the CollisionBrick
		// calls cannot break the enumeration.
		foreach (Enemy en in (new List<Enemy>(dicEnemyCollision.Values))) {
			if (en!=null && en.gameObject!=null) {
				en.CollisionBrick (this);
			}
		}
	}
}
