using UnityEngine;

/// <summary>
/// Holds the path meshes of the levels (inspector data, one per level name). get is null while no
/// loaded level has a PathFinder.
/// </summary>
[AddComponentMenu("Navigation/Path Finder")]
public class PathFinder : MonoBehaviour
{
	static PathFinder instance;

	public PathMesh[] meshes = new PathMesh[0];

	public static PathFinder get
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
	public PathMesh GetMesh()
	{
		return GetMesh(Application.loadedLevelName);
	}

	public PathMesh GetMesh(Scene scene)
	{
		return GetMesh(scene.ToString());
	}

	/// <summary>
	/// A level without data gets an empty mesh: it finds no nodes, and its paths go straight to
	/// the target.
	/// </summary>
	PathMesh GetMesh(string levelName)
	{
		PathMesh mesh = FindMesh(levelName);
		if(mesh == null)
		{
			mesh = new PathMesh();
			mesh.level = levelName;
		}
		return mesh;
	}

	PathMesh FindMesh(string levelName)
	{
		foreach(PathMesh mesh in meshes)
		{
			if(mesh != null && mesh.level == levelName)
				return mesh;
		}
		return null;
	}
}
