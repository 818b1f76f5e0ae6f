/*
 * Trigger next to a block that keeps the block's dicEnemyCollision matched to the enemies touching
 * it during play, so a head hit can reach them.
 */
using UnityEngine;

public class BrickEnemyCollider : MonoBehaviour {
	public BaseBrick baseBrick;
	public void OnTriggerEnter2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (collision.gameObject.tag.Equals ("Enemy")) {
				Enemy en = collision.gameObject.GetComponent<Enemy>();
				if (en==null) {
					return;
				}
				// ContainsKey skips a repeated enter for the same enemy, which Dictionary.Add
				// would reject with an exception.
				if (!baseBrick.dicEnemyCollision.ContainsKey (en)) {
					baseBrick.dicEnemyCollision.Add (en, en);
				}
			}
		}
	}

	public void OnTriggerExit2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (collision.gameObject.tag.Equals ("Enemy")) {
				Enemy en = collision.gameObject.GetComponent<Enemy>();
				if (en==null) {
					return;
				}
				if (baseBrick.dicEnemyCollision.ContainsKey (en)) {
					baseBrick.dicEnemyCollision.Remove (en);
				}
			}
		}
	}
}
