/*
 * Brick fragment launched by RunBreak that falls under game gravity while in play. It is destroyed
 * about two seconds after its first moving frame.
 */
using UnityEngine;
using System.Collections;

public class BreakPath : BaseBehaviour {
	public SpriteRenderer spriteRenderer;
	private Vector3 velocity;
	private bool running;

	public void RunBreak (Vector2 velocity) {
		this.velocity = velocity;
		running = true;
	}

	private void Update () {
		if (GameManager.game.state == GameState.PLAY && running) {
			velocity.y += GameManager.game.gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			StartCoroutine (DelayToDestroy ());
		}
	}

	private IEnumerator DelayToDestroy () {
		yield return new WaitForSeconds (2f);
		Destroy (gameObject);
	}
}
