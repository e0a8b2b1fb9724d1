using UnityEngine;

/// <summary>
/// Extra gizmo shapes built from Gizmos lines, in the current Gizmos colour.
/// </summary>
public class GizmosPlus
{
	/// <summary>
	/// Draws the outline of a flat arrow from position along forward, spread along right. The shaft
	/// takes shaftFraction of the length and the head the rest, e.g. 0.75 of a length of 1 leaves a
	/// head 0.25 long.
	/// </summary>
	public static void DrawArrow(Vector3 position, Vector3 forward, Vector3 right, float shaftWidth, float headWidth, float shaftFraction, float length)
	{
		Vector3 shaftSide = right * (shaftWidth / 2);
		Vector3 headSide = right * (headWidth / 2);
		Vector3 neck = position + forward * (length * shaftFraction);
		Vector3 tip = position + forward * length;

		Vector3[] points = new Vector3[]
		{
			position - shaftSide,
			neck - shaftSide,
			neck - headSide,
			tip,
			neck + headSide,
			neck + shaftSide,
			position + shaftSide
		};

		for (int i = 0; i < points.Length; i++)
		{
			Gizmos.DrawLine(points[i], points[(i + 1) % points.Length]);
		}
	}
}
