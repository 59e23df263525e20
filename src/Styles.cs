using UnityEngine;

/// <summary>
/// Shared GUI look, kept on a prefab loaded from Resources ("PlayingHistory/EditMode/Styles").
/// GUIController draws its blocks with the skin.
/// </summary>
public class Styles : MonoBehaviour
{
	public GUISkin skin;

	/// <summary>
	/// Empty style without padding or margins.
	/// </summary>
	public GUIStyle none = new GUIStyle();

	/// <summary>
	/// Its normal, active and hover backgrounds are named textures; each language has its own copy
	/// under that name.
	/// </summary>
	public GUIStyle languageButton = new GUIStyle();

	/// <summary>
	/// Scrollbar styles that draw nothing, for scroll views without visible scrollbars.
	/// </summary>
	public GUIStyle noHorizontalScroll = new GUIStyle();
	public GUIStyle noVerticalScroll = new GUIStyle();

	private static Styles instance = null;

	public static Styles get {
		get {
			if(instance == null) {
				instance = Resources.Load("PlayingHistory/EditMode/Styles", typeof(Styles)) as Styles;
			}
			return instance;
		}
	}
}
