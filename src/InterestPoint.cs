using UnityEngine;

/**
 * A point of interest that can be clicked in the game.
 *
 * Clicking an InterestPoint brings up a GameGUI.PreviewPopup with effects.
 *
 * All GameObjects with InterestPoints should have Clickable layers. Clicking
 * will not work if the point isn't Clickable.
 */
[AddComponentMenu("Wiring/Scene Item")]
public class InterestPoint : MonoBehaviour, IPreviewable, IClickable {
	/** The cursor to show when hovering over this InterestPoint (optional). */
	public MouseCursor _cursor;
	
	/** The image to show in a PreviewPopup when this InterestPoint is clicked. */
	public Texture2D _image;

	/** The key to get a textual description of this InterestPoint in demonstrator_interest_points.loc */
	public string descriptionID = string.Empty;
	
	/** The effect to invoke when this InterestPoint is clicked. */
	public string[] effects = new string[0];
	
	// IPreviewable interface
	
	/**
	 * The cursor to show when the mouse is hovering over this InterestPoint.
	 *
	 * @return The cursor for this InterestPoint. null if the cursor shouldn't change when hovering.
	 * @since 0.9.8
	 */
	public MouseCursor cursor { get { return _cursor; } }
	
	/**
	 * Not used. InterestPoint ids didn't end up being useful.
	 *
	 * @returns An empty string. :)
	 * @since 0.9.8
	 */
	public string id { get { return string.Empty; } }
	
	/**
	 * The description to show when clicked. Currently this just shows an element from
	 * Local.STR according to descriptionID.
	 *
	 * @returns A textural description of this InterestPoint.
	 * @since 0.9.8
	 */
	public string description { get { return Local.STR[descriptionID]; } }
	
	/**
	 * An image to preview for the user when they click this InterestPoint. Set from the
	 * inspector, and cannot be null when in use.
	 *
	 * @returns A preview image for this InterestPoint.
	 * @since 0.9.8
	 */
	public Texture2D previewImage {
		get { return _image; }
		set { _image = value; }
	}
	
	/**
	 * AWAKE!
	 *
	 * Forces the gameObject into the Clickable layer (if not already), displaying a warning otherwise.
	 * @since 0.9.8
	 */
	void Awake () {
		// Layers 0 and 11 pass without a warning, but both end up as 11.
		if (gameObject.layer != 0 &&
		    gameObject.layer != 11)
		{
		    Debug.LogWarning("The layer of " + name  +" was " + LayerMask.LayerToName(gameObject.layer) +
		                     ", but has been changed to Clickable",this);
		}
		gameObject.layer = 11;
	}
	
	/**
	 * CLICK!
	 *
	 * When the InterestPoint is clicked, show a PreviewPopup with data from this InterestPoint.
	 *
	 * Subclasses should call this base method and do their other code before calling it to avoid crashes.
	 *
	 * @since 0.9.8
	 */
	 public virtual bool Click () {
		// Effects run only from the popup-closed callback, not at click time.
		GameGUI.get.ShowPreviewPopup(this, new Callback(PopupClosed));
		return true;
	}
	
	/**
	 * Invoke each effect listed in the InterestPoint. This is a callback from ShowPreviewPopup, so it's
	 * called after the user exits the popup.
	 *
	 * @since 0.9.8
	 */
	protected void PopupClosed () {
		foreach (string effect in effects) {
			// Empty entries in the effects list are skipped.
			if (effect != string.Empty) {
				// The key combines descriptionID with the instance id, so points that share a
				// description still get distinct keys.
				new Dialogue.ActionParser(effect, descriptionID+"_"+GetInstanceID()).Run(new Dialogue.Conversation((ConversationAgent)null));
			}
		}
	}
	
	/**
	 * Allows this GameObject to be clicked.
	 * @since 0.9.8
	 */
	bool IClickable.enabled {
		get { return base.enabled; }
		set { base.enabled = value; }
	}
}
