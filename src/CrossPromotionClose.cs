/*
 * On click, raises promotionInterval and leaves the parent promotion without the store.
 */
using UnityEngine;

public class CrossPromotionClose : MonoBehaviour {
	void OnMouseDown() {
		CrossPromoController.promotionInterval++;
		transform.parent.GetComponent<CrossPromoPlane>().BackToGame();
	}
}
