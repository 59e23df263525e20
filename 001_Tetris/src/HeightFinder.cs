using UnityEngine;

/// <summary>
/// Holds the height meshes of the levels (inspector data, one per level name). get is null while
/// no loaded level has a HeightFinder.
/// </summary>
[AddComponentMenu("Navigation/Height Finder")]
public class HeightFinder : MonoBehaviour
{
	static HeightFinder instance;

	public HeightMesh[] meshes = new HeightMesh[0];

	public static HeightFinder get
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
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
	public HeightMesh GetMesh()
	{
		return GetMesh(Application.loadedLevelName);
	}

	public HeightMesh GetMesh(Scene scene)
	{
		return GetMesh(scene.ToString());
	}

	/// <summary>
	/// A level without data gets an empty mesh, which no ray hits.
	/// </summary>
	HeightMesh GetMesh(string levelName)
	{
		HeightMesh mesh = FindMesh(levelName);
		if(mesh == null)
		{
			mesh = new HeightMesh();
			mesh.level = levelName;
		}
		return mesh;
	}

	HeightMesh FindMesh(string levelName)
	{
		foreach(HeightMesh mesh in meshes)
		{
			if(mesh != null && mesh.level == levelName)
				return mesh;
		}
		return null;
	}
}
