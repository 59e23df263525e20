using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scene's view: the 16:9 game area on the screen, the cameras, a full-screen fade and timed
/// camera effects. It sits on the main camera; if the scene has none, one is added there.
/// </summary>
public class CameraController : MonoBehaviour {
	private const float aspect = 16f / 9f;

	private static CameraController instance;

	public bool cutscene = false;

	private Transform _cachedTransform;

	private Color fadeColor = Color.black;
	private float fadeFrom = 0f;
	private float fadeTo = 0f;
	private float fadeStart = 0f;
	private float fadeDuration = 0f;

	public static CameraController get {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(CameraController)) as CameraController;
				if(instance == null) {
					Camera camera = Camera.main;
					GameObject target = camera != null ? camera.gameObject : new GameObject("CameraController");
					instance = target.AddComponent<CameraController>();
				}
			}
			return instance;
		}
	}

	public static Camera main {
		get {
			return Camera.main;
		}
	}

	/// <summary>
	/// The camera this controller sits on, or the main camera when its object has none.
	/// </summary>
	public static Camera current {
		get {
			Camera camera = get.GetComponent<Camera>();
			return camera != null ? camera : Camera.main;
		}
	}

	/// <summary>
	/// The largest 16:9 rect centred on the screen, in GUI pixels; for example 1024x576 at (0, 96)
	/// on a 1024x768 screen.
	/// </summary>
	public Rect screenRect {
		get {
			float width = Screen.width;
			float height = Screen.height;
			if(width / height > aspect) {
				width = height * aspect;
			}
			else {
				height = width / aspect;
			}
			return new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height);
		}
	}

	public Rect normalizedScreenRect {
		get {
			Rect rect = screenRect;
			return new Rect(0f, 0f, rect.width, rect.height);
		}
	}

	public float screenWidth {
		get {
			return screenRect.width;
		}
	}

	public float screenHeight {
		get {
			return screenRect.height;
		}
	}

	public Camera[] orthographicCameras {
		get {
			List<Camera> cameras = new List<Camera>();
			foreach(Camera camera in FindObjectsOfType(typeof(Camera))) {
				if(camera.enabled && camera.orthographic) {
					cameras.Add(camera);
				}
			}
			return cameras.ToArray();
		}
	}

	public Transform cachedTransform {
		get {
			if(_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public Vector3 forward {
		get {
			return cachedTransform.forward;
		}
	}

	public Vector3 position {
		get {
			return cachedTransform.position;
		}
	}

	public void FadeOut(float duration, Color color) {
		fadeColor = color;
		StartFade(1f, duration);
	}

	public void FadeIn(float duration) {
		StartFade(0f, duration);
	}

	/// <summary>
	/// Applies the effect to the current camera and removes it after duration seconds.
	/// </summary>
	public void AddEffect(GlowCamera effect, float duration) {
		effect.Apply(current);
		StartCoroutine(RemoveEffect(effect, duration));
	}

	private IEnumerator RemoveEffect(GlowCamera effect, float duration) {
		yield return new WaitForSeconds(duration);
		effect.Remove();
	}

	/// <summary>
	/// A new fade starts from the overlay's present opacity, so reversing a fade halfway does not
	/// jump.
	/// </summary>
	private void StartFade(float to, float duration) {
		fadeFrom = fadeAlpha;
		fadeTo = to;
		fadeStart = Time.time;
		fadeDuration = duration;
	}

	private float fadeAlpha {
		get {
			if(fadeDuration <= 0f) {
				return fadeTo;
			}
			return Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeDuration);
		}
	}

	private void OnGUI() {
		float alpha = fadeAlpha;
		if(alpha > 0f) {
			// Drawn above the scene's other GUI at the default depth.
			GUI.depth = -1;
			Color color = GUI.color;
			GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeColor.a * alpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = color;
		}
	}
}
