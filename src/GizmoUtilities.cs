/*
 * Gizmo drawing helpers that set Gizmos.color before each shape. The colour stays set afterwards,
 * so later gizmo calls inherit it.
 */
using UnityEngine;

public static class GizmoUtilities {
	public static void DrawLine(Vector3 from, Vector3 to, Color color) {
		Gizmos.color = color;
		Gizmos.DrawLine(from, to);
	}

	public static void DrawSphere(Vector3 center, float radius, Color color) {
		Gizmos.color = color;
		Gizmos.DrawSphere(center, radius);
	}

	public static void DrawSphere(Vector3 center, float radius, Color color, float alpha) {
		// color is a struct copy, so the caller's value keeps its own alpha.
		color.a = alpha;
		DrawSphere(center, radius, color);
	}

	public static void DrawWireSphere(Vector3 center, float radius, Color color) {
		Gizmos.color = color;
		Gizmos.DrawWireSphere(center, radius);
	}
}
