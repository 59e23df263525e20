/*
 * Shows a full-screen cross-promotion and then returns to the starting scene. Start puts the
 * chosen promotion's image on the plane and starts a timed event, or loads the starting scene at
 * once if no promotion is selected. Clicking the plane or calling BackToGame runs LeavePromotion.
 */
using UnityEngine;
using System.Collections;

public class CrossPromoPlane : MonoBehaviour {
	void Start() {
		// This puts new ad textures on the ad plane and begins the timing.
		if (CrossPromoController.SelectNewPromotion()) {
			renderer.material.mainTexture = CrossPromoController.SelectedPromotion.image;
			Tracker.StartTimedEvent("crossPromo:fullScreenPopup");
		}
		else {
			Application.LoadLevel(CrossPromoController.StartingSceneName);
		}
	}
	
	/// <summary>
	/// The cursor is shown only while this plane is enabled.
	/// </summary>
	void OnEnable() {
		Screen.showCursor = true;
	}
	
	void OnDisable() {
		Screen.showCursor = false;
	}
	
	void OnMouseDown() {
		// Sends player to app store
		CrossPromoController.promotionInterval--;
		StartCoroutine(LeavePromotion(true));
	}
	
	
	public IEnumerator LeavePromotion(bool openStore) {
		animation.clip = animation.GetClip("CrossPromoOut");
		animation.Play();
		// Waits 0.4 seconds for the out animation before opening the link or loading the scene.
		yield return new WaitForSeconds(0.4f);
		
		if (openStore) {
			Application.OpenURL(CrossPromoController.SelectedPromotion.DownloadableLink);
			Tracker.LogEvent("crossPromo:fullScreenPopup:userOpenedPromo");
		} else {
			Tracker.LogEvent("crossPromo:fullScreenPopup:userClosedPromo");
		}
			
		// The flag is set and the timed event ended on both paths, before the scene changes.
		CrossPromoController.forceNoShowPromo = true;
		Tracker.EndTimedEvent("crossPromo:fullScreenPopup");
		animation.clip = animation.GetClip("CrossPromoIn");
		Application.LoadLevel(CrossPromoController.StartingSceneName);
	}

	public void BackToGame() {
		StartCoroutine(LeavePromotion(false));
	}

}
