/*
 * Coin effect that rises two local units over half a second and then destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class CoinUp : BaseBehaviour {
	public void FlyUp () {
		transform.DOLocalMoveY (transform.localPosition.y+2.0f, 0.5f).OnComplete (()=>{
			Destroy (gameObject);
		});
	}
}
