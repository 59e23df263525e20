using UnityEngine;

/// <summary>
/// The goggles' camera effect: the camera's background takes the tint while the effect is applied
/// and gets its own colour back when it is removed.
/// </summary>
public class GlowCamera {
	private Color tint;
	private Camera camera;
	private Color previousColor;

	public GlowCamera(Color tint) {
		this.tint = tint;
	}

	public void Apply(Camera camera) {
		this.camera = camera;
		previousColor = camera.backgroundColor;
		camera.backgroundColor = tint;
	}

	public void Remove() {
		camera.backgroundColor = previousColor;
	}
}
