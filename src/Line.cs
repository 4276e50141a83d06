using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Line : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public EdgeCollider2D edgeCol;

	private List<Vector2> points; // save points draw line

	/// <summary>
	/// Points are appended only when the pointer has moved more than 0.1 units from the last stored
	/// point, so a still pointer adds nothing.
	/// </summary>
	public void UpdateLine (Vector2 mousePos) // create line with ponutuously
	{
		if (points == null) // use list 2D vector1 is empty
		{
			points = new List<Vector2> ();
			SetPoint (mousePos);
			return;
		}

		if (Vector2.Distance (points.Last (), mousePos) > .1f) {
			SetPoint (mousePos);
		}

	}

	private void SetPoint (Vector2 point)
	{
		points.Add (point);

		lineRenderer.positionCount = points.Count; // set size line
		lineRenderer.SetPosition (points.Count - 1, point); // add new position

		// An edge collider needs at least two points, so it is only updated once the line has a
		// segment.
		if (points.Count > 1) {
			edgeCol.points = points.ToArray ();
		}
	}
}
