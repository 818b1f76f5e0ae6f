/*
 * Adds no behaviour of its own beyond BaseBehaviour.
 */
using UnityEngine;

public class Coin : BaseBehaviour {
	
}
