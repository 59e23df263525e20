/*
 * Builds a walkable path from a start point to an end point across a chain of navigation nodes.
 * Nodes are added with AddNode. PostProcess then turns the edges shared by consecutive nodes into
 * a short list of corner points ending at the end point, and drops points that lie in line with
 * their neighbours. The points can be indexed, enumerated, drawn as gizmos, measured for travel
 * distance, and saved or restored through IStorable, which keeps only these points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavPath : IEnumerable, IStorable {
  /// <summary>
  /// Nodes in the order given to AddNode; only PostProcess, Draw and ToString read them.
  /// </summary>
  private List<NavNode> rawPath;
  /// <summary>
  /// Corner points to walk through, ending at endPoint; empty until PostProcess unless the
  /// straight-path constructor was used.
  /// </summary>
  private List<Vector3> processedPath;
  private int currentTarget;
  private Vector3 startPoint;
  private Vector3 endPoint;

  public NavPath(Vector3 startPoint, Vector3 endPoint) : this(startPoint, endPoint, false) {
  }

  public NavPath(Vector3 startPoint, Vector3 endPoint, bool initializeWithStraightPath) {
    this.startPoint = startPoint;
    this.endPoint = endPoint;
    this.rawPath = new List<NavNode>();
    this.processedPath = new List<Vector3>();

    // A straight path skips node processing and heads directly for the end point.
    if (initializeWithStraightPath) {
      this.processedPath.Add(this.endPoint);
      this.currentTarget = 0;
    }
  }

  public Vector3 target {
    get {
      return endPoint;
    }
  }

  public Vector3 this[int index] {
    get {
      return processedPath[index];
    }
  }

  public int Count {
    get {
      return processedPath.Count;
    }
  }

  /// <summary>
  /// Returning the path lets calls be chained, as in path.AddNode(a).AddNode(b).
  /// </summary>
  public NavPath AddNode(NavNode node) {
    rawPath.Add(node);
    return this;
  }

  public void PostProcess() {
    processedPath = new List<Vector3>();

    if (rawPath.Count > 0) {
      // With a single node there is no edge to cross, so the end point is the only target.
      if (rawPath.Count == 1) {
        processedPath.Add(endPoint);
      }	else {
        // For n nodes this gives n-1 shared edges plus a zero-length edge at the end point.
        Line[] edges = GetEdgesInPath(rawPath);

        // Filter out unnecessary nodes
        Vector3 point = startPoint;
        int firstEdgeIndex = 0;
        int targetEdgeIndex = 1;
        int failedEdgeIndex = -1;
        // From the current point, the target edge moves forward while the straight line to its
        // centre still crosses every edge in between. At the first edge it misses, a corner is
        // placed and the search restarts from that corner.
        while (targetEdgeIndex < edges.Length) {
          while (targetEdgeIndex < edges.Length
              && IntersectsEdges(point, edges, firstEdgeIndex, targetEdgeIndex, out failedEdgeIndex)) {
            targetEdgeIndex++;
          }

          if (targetEdgeIndex < edges.Length) {
            // The corner is whichever end of the missed edge lies closer to the target edge's
            // centre, so the path turns around that end.
            Vector3 newPoint = ((edges[targetEdgeIndex].center - edges[failedEdgeIndex].start).sqrMagnitude < (edges[targetEdgeIndex].center - edges[failedEdgeIndex].end).sqrMagnitude)
              ? edges[failedEdgeIndex].start : edges[failedEdgeIndex].end;
            processedPath.Add(newPoint);
            firstEdgeIndex = failedEdgeIndex + 1;
            targetEdgeIndex = firstEdgeIndex + 1;
            point = newPoint;
          }
        }
        // The end point is always the last point, and the in-line removal below never drops it.
        processedPath.Add(endPoint);

        // Remove points lying on a straight line between their neighbours
        int i = 1;
        while (i < processedPath.Count - 1) {
          Vector3 before = processedPath[i - 1];
          Vector3 middle = processedPath[i];
          Vector3 after = processedPath[i + 1];

          Line correctingLine = new Line(before, after);

          // A middle point closer than 0.00001 units to the line through its neighbours is
          // dropped; the squared distance is compared with the squared tolerance.
          if (correctingLine.SqrDistance(middle) < 0.00001f * 0.00001f) {
            // After removal the same index holds the next point, so i is not advanced.
            processedPath.RemoveAt(i);
          } else {
            ++i;
          }
        }
      }

      // Walking starts again from the first processed point.
      currentTarget = 0;
    } else {
      Debug.LogError("No nodes in path");
    }
  }

  private Line[] GetEdgesInPath(List<NavNode> path) {
    // One extra slot holds the end point as a degenerate edge, so the last target is the end
    // itself.
    Line[] edges = new Line[path.Count - 1 + 1];

    for (int i = 0; i < path.Count - 1; i++) {
      NavNode curNode = path[i];
      NavNode nextNode = path[i + 1];
      Line sharedEdge;
      if (curNode.SharesEdge(nextNode, out sharedEdge)) {
        edges[i] = sharedEdge;
      }	else {
        // A zero edge keeps the array filled when two nodes have no shared edge, and the error is
        // logged.
        edges[i] = new Line(Vector3.zero, Vector3.zero);
        Debug.LogError(string.Format("Nodes do not share edge.\n<{0}> <{1}>", curNode, nextNode));
      }
    }
    edges[edges.Length - 1] = new Line(endPoint, endPoint);

    return edges;
  }

  private bool IntersectsEdges(Vector3 point, Line[] edges, int firstEdgeIndex, int targetEdgeIndex, out int failedEdgeIndex) {
    failedEdgeIndex = -1;
    Line line = new Line(point, edges[targetEdgeIndex].center);

    // Only edges before the target are tested. The first miss is reported through failedEdgeIndex
    // so that PostProcess can turn there.
    for (int i = firstEdgeIndex; i < targetEdgeIndex; i++) {
      if (!Line.LineIntersects(line, edges[i])) {
        failedEdgeIndex = i;
        return false;
      }
    }

    return true;
  }

  public void Draw() {
    Draw(Color.black, true);
  }

  public void Draw(Color pathColor) {
    Draw(pathColor, true);
  }

  /// <summary>
  /// The simple form draws only the processed segments in pathColor. The full form adds grey lines
  /// between node centres and spheres at each processed point.
  /// </summary>
  public void Draw(Color pathColor, bool simple) {
    if (!simple) {
      for (int i = 0; i < rawPath.Count - 1; i++) {
        GizmoUtilities.DrawLine(
          rawPath[i].center,
          rawPath[i + 1].center,
          Color.gray
        );
      }
    }
    for (int i = 0; i < processedPath.Count - 1; i++) {
      if (!simple) {
        GizmoUtilities.DrawSphere(
          processedPath[i], 0.5f,
          Color.black, 0.3f
        );
      }
      GizmoUtilities.DrawLine(
        processedPath[i],
        processedPath[i + 1],
        pathColor
      );
    }
    GizmoUtilities.DrawSphere(
      processedPath[processedPath.Count - 1], 0.5f,
      Color.black, 0.3f
    );
  }

  public override string ToString() {
    string text = "Raw path:\n";
    foreach (NavNode node in rawPath) {
      text += "\t" + node + "\n";
    }

    text += "\nProcessed path:\n";
    foreach (Vector3 point in processedPath) {
      text += "\t" + point + "\n";
    }

    text += "\nCurrent target:\n";
    // The bound check keeps an empty processed path from failing here.
    if (currentTarget < processedPath.Count) {
      text += "\t" + processedPath[currentTarget] + "\n";
    }

    return text;
  }

  public float GetTravelDistance(Vector3 startPosition) {
    float distance = 0;

    if (processedPath != null && processedPath.Count > 0) {
      // The first leg runs from the given position, not from startPoint: for a start at the origin
      // and points (3,4,0), (3,4,12) the result is 5 + 12 = 17.
      distance = (processedPath[0] - startPosition).magnitude;
      for (int i = 1; i < processedPath.Count; ++i) {
        distance += (processedPath[i] - processedPath[i - 1]).magnitude;
      }
    } else {
      Debug.Log("No processed path found");
    }

    return distance;
  }


  #region IEnumerable implementation
  public IEnumerator GetEnumerator() {
    return processedPath.GetEnumerator();
  }
  #endregion // IEnumerable implementation

  /*
     IStorable interface fulfillment and convenience methods
  */
  #region IStorable implementation

  public string storageID {
    get {
      return GetType().ToString();
    }
  }

  public Hashtable storageData {
    get {
      Hashtable t = new Hashtable();
      t["Count"] = processedPath.Count;
      for (int i = 0; i < processedPath.Count; i++) {
        // Points are stored under their index as strings ("0", "1" and so on) next to "Count", and
        // the setter reads them back by the same keys.
        t[string.Empty + i] = processedPath[i];
      }
      return t;
    }
    set {
      processedPath = new List<Vector3>();
      int count = (int)value["Count"];
      for (int i = 0; i < count; i++) {
        processedPath.Add((Vector3)value[string.Empty + i]);
      }
    }
  }

  public Hashtable storageDataDefaults {
    get {
      Hashtable t = new Hashtable();
      // A default count of zero restores an empty path.
      t["Count"] = 0;
      return t;
    }
  }

  #endregion // IStorable implementation
}

public class NavPath_Storage {
}
