using UnityEngine;

/// <summary>
/// Holds the path meshes of the levels.
/// </summary>
[AddComponentMenu("Navigation/Path Finder")]
public class PathFinder : MeshFinder<PathFinder, PathMesh>
{
}
