/*
 * Player projectile moved by a CharacterController2D at constant horizontal speed. It bounces to
 * maxVelocityY on landing, and its vertical speed is clamped between minVelocityY and
 * maxVelocityY. Touching an enemy hits it in the travel direction and removes the bullet. The
 * child triggers DestroyBullet and ElasticBullet drive Destroy and Elastic.
 */
using UnityEngine;
using Prime31;

public class Bullet : BaseBehaviour {
	private Vector3 velocity;
	public float velocityX = 15;
	public float maxVelocityY = 6f;
	public float minVelocityY = -6f;
	private CharacterController2D character;
	private bool willDestroy = false;

	public override void Start () {
		base.Start ();
		character = GetComponent<CharacterController2D> ();
	}

	public void Fire(int direct) {
		// Any value other than 1 fires left.
		if (direct == 1) {
			velocity = new Vector2 (velocityX, 0f);
		} else {
			velocity = new Vector2 (-velocityX, 0f);
		}
	}

	public void Elastic () {
		if (GameManager.game.state == GameState.PLAY) {
			velocity.y = maxVelocityY;
		}
	}

	public void Destroy () {
		if (GameManager.game.state == GameState.PLAY) {
			Destroy (gameObject);
		}
	}

	private void Update () {
		if (GameManager.game.state == GameState.PLAY) {
			if (character.isGrounded) {
				velocity.y = maxVelocityY;
			}
			velocity.y += GameManager.game.gravity * Time.deltaTime;
			if (velocity.y < minVelocityY) {
				velocity.y = minVelocityY;
			}
			if (velocity.y > maxVelocityY) {
				velocity.y = maxVelocityY;
			}
			character.move (velocity * Time.deltaTime);
			// A stay contact while airborne marks the bullet. If it is still not grounded after
			// this frame's move, it is destroyed; otherwise the mark is dropped.
			if (willDestroy) {
				if (!character.isGrounded) {
					Destroy (gameObject);
				}
				willDestroy = false;
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (collision.gameObject.tag.Equals ("Enemy")) {
				collision.gameObject.GetComponent<Enemy> ().EnemyHitBullet (velocity.x>0?1:-1);
				Destroy (gameObject);
			}
		}
	}

	void OnTriggerStay2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (!character.isGrounded) {
				willDestroy = true;
			}
		}
	}
}
