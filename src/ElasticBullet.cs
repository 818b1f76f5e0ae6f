/*
 * Bullet child trigger that bounces its bullet upward on touching anything except the player, the
 * player's head or the camera collider.
 */
using UnityEngine;

public class ElasticBullet : BaseBehaviour {
	public Bullet bullet;

	public void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.tag.Equals ("Player") || collision.gameObject.tag.Equals ("PlayerHead") || collision.gameObject.tag.Equals ("CameraCollider")) {
			return;
		}
		bullet.Elastic ();
	}
}
