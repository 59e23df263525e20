using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Small helpers the level builders use to set up objects as a scene file would hold them.</summary>
public static class Make
{
	static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	/// <summary>A new object at a position, under a parent when one is given.</summary>
	public static GameObject Object(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A new object carrying one component of type T.</summary>
	public static T Object<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		return Object(name, position, parent).AddComponent<T>();
	}

	/// <summary>A blank placeholder texture of a fixed size, one per name.</summary>
	public static Texture2D Texture(string name)
	{
		Texture2D t;
		if(!textures.TryGetValue(name, out t) || !t)
			textures[name] = t = new Texture2D(64, 64) { name = name };
		return t;
	}

	/// <summary>A blank placeholder texture of a given size.</summary>
	public static Texture2D Art(string name, int width, int height)
	{
		return new Texture2D(width, height) { name = name };
	}

	/// <summary>A mouse cursor with a placeholder icon; the offset is the icon's hot spot.</summary>
	public static MouseCursor Cursor(string icon)
	{
		MouseCursor cursor = new MouseCursor();
		cursor.icon = Texture(icon);
		cursor.offset = new Vector2(8, 8);
		return cursor;
	}

	/// <summary>An object with a renderer (and its own material), shown or hidden.</summary>
	public static GameObject Shown(string name, Vector3 position, bool shown = true)
	{
		GameObject go = Object(name, position);
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Transparent/Diffuse")) { name = name };
		renderer.enabled = shown;
		return go;
	}

	/// <summary>Gives an object a trigger box of the given size.</summary>
	public static BoxCollider Trigger(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return box;
	}

	/// <summary>A style of a fixed size.</summary>
	public static GUIStyle Fixed(GUIStyle style, float width, float height)
	{
		style.fixedWidth = width;
		style.fixedHeight = height;
		return style;
	}

	/// <summary>A silent clip of the given length.</summary>
	public static AudioClip Clip(string name, float seconds = 1)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
	}

	/// <summary>A style whose normal background is the named placeholder texture.</summary>
	public static GUIStyle Style(string background)
	{
		GUIStyle style = new GUIStyle();
		style.normal.background = Texture(background);
		return style;
	}

	/// <summary>A camera; the main one is tagged MainCamera.</summary>
	public static Camera Camera(string name, Vector3 position, Vector3 euler, bool orthographic, float size, bool main = true)
	{
		Camera cam = Object<Camera>(name, position);
		cam.transform.eulerAngles = euler;
		cam.orthographic = orthographic;
		if(orthographic)
			cam.orthographicSize = size;
		else
			cam.fieldOfView = size;
		if(main)
			cam.gameObject.tag = "MainCamera";
		return cam;
	}

	/// <summary>An object with a box collider of the given size.</summary>
	public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = false, Transform parent = null)
	{
		BoxCollider box = Object<BoxCollider>(name, position, parent);
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Turns a built object into a prefab: out of the scene, for Instantiate and inspector fields.</summary>
	public static GameObject Prefab(GameObject go)
	{
		Engine.MarkPrefab(go);
		return go;
	}
}
