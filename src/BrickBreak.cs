/*
 * Breakable block: a big player shatters it into flying fragments and removes it, while a small
 * player only bumps it. Enemies on top are notified before it goes. The getScore flag grants the
 * 50 score and the broken-brick count at most once per brick.
 */
using UnityEngine;

public class BrickBreak : BaseBrick {
	public BreakPath breakPathPrefab;
	private bool getScore = false;

	public override void HandlerPlayerHeadCollision (Player player) {
		if (GameManager.game.player.isBig) {
			CheckCollisionEnemy ();
			DestroyBrick ();
			if (!getScore) {
				getScore = true;
				GameManager.game.UpdateScore (50);
				GameManager.game.BreakOneBrick ();
			}
		} else {
			MoveBrick ();
		}
	}

	private void DestroyBrick () {
		SoundManager.PlaySound (ESound.BRICK_BREAK,false);
		// The fragment layout depends on this value. Only 3, 4 and 5 spawn pieces, with two
		// fragments per velocity entry, giving 6, 8 or 10 pieces.
		int numPath = AppUtils.RandomInt (3, 6);
		if (numPath == 3) {
			for (int i = 0; i < numPath; i++) {
				Vector2 v = Vector2.one;
				if (i % numPath == 0) {
					// Three-way layout: pieces fly up-right, up-left and straight up, and the
					// straight-up piece is faster.
					v = new Vector2 (3, AppUtils.RandomInt (11, 13));
				} else if (i % numPath == 1) {
					v = new Vector2 (-3, AppUtils.RandomInt (11, 13));
				} else if (i % numPath == 2) {
					v = new Vector2 (0, AppUtils.RandomInt (17, 20));
				}
				BreakPath bp = Instantiate (breakPathPrefab, transform.parent);
				// Fragments are scaled to 0.24, given a random spin angle and the block's current
				// sprite, so the debris matches the block.
				bp.transform.localScale = Vector2.one * (24.0f / 100);
				bp.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp.transform.localPosition = transform.localPosition;
				bp.spriteRenderer.sprite = spriteRenderer.sprite;
				bp.RunBreak (v);
				// The twin fragment shares the velocity but has its own random rotation.
				BreakPath bp1 = Instantiate (breakPathPrefab, transform.parent);
				bp1.transform.localScale = Vector2.one * (24.0f / 100);
				bp1.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp1.transform.localPosition = transform.localPosition;
				bp1.spriteRenderer.sprite = spriteRenderer.sprite;
				bp1.RunBreak (v);
			}
		} else if (numPath == 4) {
			for (int i = 0; i < numPath; i++) {
				Vector2 v = Vector2.one;
				if (i % numPath == 0) {
					// Four-way layout: a fast upward pair and a slower, lower pair, mirrored left
					// and right.
					v = new Vector2 (2, AppUtils.RandomInt (15, 17));
				} else if (i % numPath == 1) {
					v = new Vector2 (-2, AppUtils.RandomInt (15, 17));
				} else if (i % numPath == 2) {
					v = new Vector2 (2, AppUtils.RandomInt (7, 9));
				} else if (i % numPath == 3) {
					v = new Vector2 (-2, AppUtils.RandomInt (7, 9));
				}
				BreakPath bp = Instantiate (breakPathPrefab, transform.parent);
				bp.transform.localScale = Vector2.one * (24.0f / 100);
				bp.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp.transform.localPosition = transform.localPosition;
				bp.spriteRenderer.sprite = spriteRenderer.sprite;
				bp.RunBreak (v);
				BreakPath bp1 = Instantiate (breakPathPrefab, transform.parent);
				bp1.transform.localScale = Vector2.one * (24.0f / 100);
				bp1.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp1.transform.localPosition = transform.localPosition;
				bp1.spriteRenderer.sprite = spriteRenderer.sprite;
				bp1.RunBreak (v);
			}
		} else if (numPath == 5) {
			for (int i = 0; i < numPath; i++) {
				Vector2 v = Vector2.one;
				if (i % numPath == 0) {
					v = new Vector2 (2, AppUtils.RandomInt (15, 17));
				} else if (i % numPath == 1) {
					v = new Vector2 (-2, AppUtils.RandomInt (15, 17));
				} else if (i % numPath == 2) {
					v = new Vector2 (3, AppUtils.RandomInt (9, 11));
				} else if (i % numPath == 3) {
					v = new Vector2 (-3, AppUtils.RandomInt (9, 11));
				} else if (i % numPath == 4) {
					// The upper bound is itself random, so the vertical speed ranges from 11 up to
					// at most the inner draw.
					v = new Vector2 (0, AppUtils.RandomInt (11, AppUtils.RandomInt (18, 20)));
				}
				BreakPath bp = Instantiate (breakPathPrefab, transform.parent);
				bp.transform.localScale = Vector2.one * (24.0f / 100);
				bp.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp.transform.localPosition = transform.localPosition;
				bp.spriteRenderer.sprite = spriteRenderer.sprite;
				bp.RunBreak (v);
				BreakPath bp1 = Instantiate (breakPathPrefab, transform.parent);
				bp1.transform.localScale = Vector2.one * (24.0f / 100);
				bp1.transform.eulerAngles = new Vector3(0, 0, AppUtils.RandomInt(0, 360));
				bp1.transform.localPosition = transform.localPosition;
				bp1.spriteRenderer.sprite = spriteRenderer.sprite;
				bp1.RunBreak (v);
			}
		}
		Destroy (gameObject);
	}
}
