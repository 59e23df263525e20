using UnityEngine;

/// <summary>
/// Holds the height meshes of the levels.
/// </summary>
[AddComponentMenu("Navigation/Height Finder")]
public class HeightFinder : MeshFinder<HeightFinder, HeightMesh>
{
}
