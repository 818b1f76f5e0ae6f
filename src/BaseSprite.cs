/*
 * Provides in-game objects with cached access to their BoxCollider2D and a horizontal overlap test
 * against the player.
 */
using UnityEngine;

/**
 * Tất cả các vật thể TRONG GAME, CHỨ KHÔNG PHẢI UI đều kế thừa class này.
 * */
public class BaseSprite : BaseBehaviour {
	public enum CollisionDirect {
		NON,
		LEFT,
		RIGHT,
		TOP,
		BOTTOM
	}

	private BoxCollider2D cold2D;
	public override void Start () {
		base.Start ();
	}

	/// <summary>
	/// The component is looked up once and then cached. If there is none, this returns null and
	/// searches again on the next call.
	/// </summary>
	public BoxCollider2D GetCollider2D () {
		if (cold2D!=null) {
			return cold2D;
		}
		cold2D = gameObject.GetComponent<BoxCollider2D> ();
		return cold2D;
	}

	public bool CollisionAblePlayer (Player player) {
        Bounds bound = GetCollider2D().bounds;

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
}
