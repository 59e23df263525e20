using System;
using UnityEngine;

/// <summary>
/// A mesh of one level, found by the level's name (Application.loadedLevelName, or the Scene name).
/// </summary>
[Serializable]
public abstract class LevelMesh
{
	public string level = string.Empty;
}

/// <summary>
/// Base of PathFinder and HeightFinder: holds the meshes of the levels (inspector data, one per level
/// name). get is null while no loaded level has one.
/// </summary>
public class MeshFinder<TFinder, TMesh> : MonoBehaviour where TFinder : MeshFinder<TFinder, TMesh> where TMesh : LevelMesh, new()
{
	static TFinder instance;

	public TMesh[] meshes = new TMesh[0];

	public static TFinder get
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = (TFinder)this;
	}

	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	public bool HasMesh(string levelName)
	{
		return FindMesh(levelName) != null;
	}

	/// <summary>
	/// The mesh of the loaded level.
	/// </summary>
	public TMesh GetMesh()
	{
		return GetMesh(Application.loadedLevelName);
	}

	public TMesh GetMesh(Scene scene)
	{
		return GetMesh(scene.ToString());
	}

	/// <summary>
	/// A level without data gets an empty mesh: it finds no nodes and no ray hits it, so paths go
	/// straight to the target.
	/// </summary>
	TMesh GetMesh(string levelName)
	{
		TMesh mesh = FindMesh(levelName);
		if(mesh == null)
		{
			mesh = new TMesh();
			mesh.level = levelName;
		}
		return mesh;
	}

	TMesh FindMesh(string levelName)
	{
		foreach(TMesh mesh in meshes)
		{
			if(mesh != null && mesh.level == levelName)
				return mesh;
		}
		return null;
	}
}
