/*
 * Makes one clickable block of a spot-the-difference pair fade in or out, and turns clicks on it
 * into score changes. On a click it first checks that the round is running. It then asks the
 * parent DifferenceBlocks whether this difference is already solved. If not, it reports the find
 * to the parent, awards points and shows correct feedback. If it is solved, it deducts points and
 * shows wrong feedback through the mouse controller.
 */
using UnityEngine;
using System.Collections;

public class DifferenceBlock : MonoBehaviour {
	private DifferenceBlocks parentScript;
	
	public bool invisibleSibling;
	public float timeToFade = 1.5f;
	
	// Use this for initialization
	void Start () {
		// The parent object must carry a DifferenceBlocks component, because Clicked asks it
		// whether to reward or penalise.
		parentScript = transform.parent.gameObject.GetComponent(typeof(DifferenceBlocks)) as DifferenceBlocks;
		if (invisibleSibling) {
			// An invisible sibling starts fully transparent but still rendered, so it can fade in
			// later through Show.
			renderer.materials[0].color = new Color(renderer.materials[0].color.r,
			   										renderer.materials[0].color.g,
			  										renderer.materials[0].color.b,
			   										0f);
			
			renderer.enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public bool IsInvisibleSibling() {
		return invisibleSibling;
	}
	
	public void Show() {
		StartCoroutine("DoShow");
	}
	
	public void Hide() {
		StartCoroutine("DoHide");
	}
	
	public IEnumerator DoHide() {
		// Real time is used, so the fade runs at the same pace whatever the time scale. Lerp
		// clamps its input, so with timeToFade 1.5 an elapsed time of 0.75 gives alpha 0.5, and
		// the final pass, once elapsed reaches 1.5, writes exactly 0.
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime;
		do {
			elapsedTime = Time.realtimeSinceStartup - startTime;
			
			float newAlpha = Mathf.Lerp(1.0f, 0.0f, elapsedTime/timeToFade);
			
			renderer.materials[0].color = new Color(renderer.materials[0].color.r,
			  										renderer.materials[0].color.g,
			 										renderer.materials[0].color.b,
													newAlpha);
			
			// Waits one frame before the next step; the do-while always runs at least once, so
			// even a late start sets the final alpha.
			yield return 0;
		} while (timeToFade > elapsedTime);
	}
	
	public IEnumerator DoShow() {
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime;
		do {
			elapsedTime = Time.realtimeSinceStartup - startTime;
			
			float newAlpha = Mathf.Lerp(0.0f, 1.0f, elapsedTime/timeToFade);
			
			renderer.materials[0].color = new Color(renderer.materials[0].color.r,
			  										renderer.materials[0].color.g,
			  										renderer.materials[0].color.b,
													newAlpha);
			
			yield return 0;
		} while (timeToFade > elapsedTime);
	}
	
	public void Clicked() {
		SpotTheDifferenceController controller = GameObject.Find("SpotTheDifferenceController").GetComponent(typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
		if (controller.isGameRunning) {
			SpotTheDifferenceMouseController mouseController = GameObject.Find("MouseController (SpotTheDifference)").GetComponent(typeof(SpotTheDifferenceMouseController)) as SpotTheDifferenceMouseController;
			// A click on a difference that is already solved counts as wrong.
			if (!parentScript.IsSolved()) {
				// The invisible sibling calls the overload that fades that sibling in; the visible
				// block calls the one that reacts according to the pair's type.
				if (invisibleSibling) {
					parentScript.ChildClicked(true);
					SpotTheDifferenceController scoreController = GameObject.Find("SpotTheDifferenceController").GetComponent(typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
					scoreController.AddPoints();
					mouseController.ShowCorrect();
				} else {
					parentScript.ChildClicked();
					SpotTheDifferenceController scoreController = GameObject.Find("SpotTheDifferenceController").GetComponent(typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
					scoreController.AddPoints();
					mouseController.ShowCorrect();
				}
			} else {
				SpotTheDifferenceController scoreController = GameObject.Find("SpotTheDifferenceController").GetComponent(typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
				scoreController.SubtractPoints();
				mouseController.ShowWrong();
			}
		}
	}
}
