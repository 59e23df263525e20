using UnityEngine;
using System.Linq;

/// <summary>
/// MouseController manages inputs from the mouse during the game.
/// </summary>
public class PHMouseController : MouseController
{
    // If no agent was clicked, assume the player intended to walk there,
    // so find a destination on the map under the cursor.
    protected override void ProcessMiss(Click click)
    {
        // initialize destination point to current position on the markers
        Vector3 dest = Vector3.zero;

        // Project the pixel the user clicked on onto a 3D point on the walkable mesh surface of the level.
        if(HeightFinder.get.HasMesh(Application.loadedLevelName) && PathFinder.get.HasMesh(Application.loadedLevelName) && HeightFinder.get.GetMesh().GetPointFromRay(lastClick.mouseRay, ref dest) && PathFinder.get.GetMesh().GetNodeFromPosition(dest, true) != null)
        {
            // We found the point, so move player there.
            Player.get.MoveTo(dest, lastClick.doubleClick);
        }
    }

    /// <summary>
    /// The cursor changes only on levels with both meshes; on other levels it keeps whatever value
    /// it had.
    /// </summary>
    protected override void ProcessCursorMiss(Ray ray)
    {
        // If we have a height map and a path map for this level, we can move around freely.
        Vector3 dest = Vector3.zero;
        if (HeightFinder.get.HasMesh(Application.loadedLevelName) && PathFinder.get.HasMesh(Application.loadedLevelName))
        {
            // Shows the walk cursor only where the ray hits the height mesh at a point that maps
            // to a path node, the same test ProcessMiss uses before walking.
            if (HeightFinder.get.GetMesh().GetPointFromRay(ray, ref dest) && PathFinder.get.GetMesh().GetNodeFromPosition(dest, true) != null)
            {
                cursor = MouseController.get.walkCursor.info;
            }
            else
            {
                cursor = MouseController.get.normalCursor.info;
            }
        }
    }
}
