/*
 * Trigger on the camera that starts enemies inside it during play. Only the stay callback does
 * anything.
 */
using UnityEngine;

public class CameraCollider : BaseBehaviour {
	public void OnTriggerEnter2D(Collider2D collision) {

	}

	void OnTriggerStay2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (collision.gameObject.tag.Equals ("Enemy")) {
				Enemy en = collision.gameObject.GetComponent<Enemy> ();
				// This is checked every frame of overlap, so an enemy starts as soon as RunAble
				// allows.
				if (en.RunAble ()) {
					en.Run ();
				}
			}
		}
	}

	public void OnTriggerExit2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (collision.gameObject.tag.Equals ("Enemy")) {
			}
		}
	}
}
