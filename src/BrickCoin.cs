/*
 * Coin block that pays out numCoin coins, one per head hit. Each coin gives a bump, a rising coin
 * effect, 50 score and a collected-coin report, and after the last coin the block shows the
 * disabled sprite. A still-running fade from an earlier hit is killed so its order restore cannot
 * fire midway.
 */
using UnityEngine;
using DG.Tweening;

public class BrickCoin : BaseBrick {
	public int numCoin;
	public Sprite normalBlock;
	public Sprite disableBlock;
	public CoinUp coinUpPrefab;
	private Tween tween;
	private int normalOrder;
	public override void Start () {
		base.Start ();
		spriteRenderer.sprite = normalBlock;
		normalOrder = spriteRenderer.sortingOrder;
	}

	public override void HandlerPlayerHeadCollision (Player player) {
		if (numCoin>0) {
			numCoin--;
			MoveBrick ();
			if (tween!=null && tween.IsPlaying()) {
				tween.Kill ();
			}
			// Order 6 is held during the half-second fade and then restored to the order read
			// at Start.
			spriteRenderer.sortingOrder = 6;
			CoinUp cup = Instantiate (coinUpPrefab, transform);
			cup.transform.localScale = Vector3.one * 0.9f;
			cup.transform.localPosition = Vector3.zero;
			cup.FlyUp ();
			tween = spriteRenderer.DOFade (1.0f, 0.5f).OnComplete (()=>{
				spriteRenderer.sortingOrder = normalOrder;
				tween = null;
			});
			player.EatCoin ();
			if (numCoin==0) {
				spriteRenderer.sprite = disableBlock;
			}
            GameManager.game.CollectedOneCoin();
			GameManager.game.UpdateScore (50);
		}
	}
}
