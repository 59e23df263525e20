/// <summary>
/// Direction of a fade: FADE_IN goes to full opacity, FADE_OUT to none.
/// </summary>
public enum FadeType {
	FADE_IN,
	FADE_OUT
}
