/*
 * Draws a path through a sequence of points using pooled objects. Each added point spawns a
 * circle, and each point after the first also spawns a square that is stretched and rotated to
 * join it to the previous circle. Circles and connectors are kept in two lists, so the last step
 * can be undone or the whole path returned to TrashMan.
 */
using System.Collections.Generic;
using UnityEngine;

public class Line : BaseMonoBehaviour
{
	[SerializeField]
	private GameObject circlePrefab;

	[SerializeField]
	private GameObject squarePrefab;

	private GameObject circleItem;

	private GameObject squareItem;

	private List<GameObject> circleItems = new List<GameObject>();

	private List<GameObject> squareItems = new List<GameObject>();

	public void Add(Vector3 position)
	{
		circleItem = TrashMan.spawn(circlePrefab);
		circleItem.transform.parent = base.transform;
		circleItem.transform.localPosition = position;
		circleItems.Add(circleItem);
		// The first point has no earlier point to connect to.
		if (circleItems.Count <= 1)
		{
			return;
		}
		Vector3 previousPosition = circleItems[circleItems.Count - 2].transform.localPosition;
		squareItem = TrashMan.spawn(squarePrefab);
		squareItem.transform.parent = base.transform;
		Vector3 middlePosition = Vector3.Lerp(previousPosition, position, 0.5f);
		middlePosition.z = 1f;
		squareItem.transform.localPosition = middlePosition;
		// The connector is rotated by the angle from the x axis to the vector back to the previous
		// point, negated when the cross product's z is negative. For example, from (0,0) to (0,66)
		// the vector is (0,-66), which gives -90 degrees, and the x scale becomes the 66-unit
		// distance.
		Vector3 rhs = previousPosition - position;
		squareItem.transform.Rotate(0f, 0f, (Vector3.Cross(Vector3.right, rhs).z < 0f) ? (0f - Vector3.Angle(Vector3.right, rhs)) : Vector3.Angle(Vector3.right, rhs));
		rhs = squareItem.transform.localScale;
		rhs.x = Vector3.Distance(previousPosition, position);
		squareItem.transform.localScale = rhs;
		squareItems.Add(squareItem);
	}

	public void RemoveLast()
	{
		// Removes one circle and one connector together, so it expects the line to hold at least
		// two points.
		int index = circleItems.Count - 1;
		TrashMan.despawn(circleItems[index]);
		circleItems.RemoveAt(index);
		index = squareItems.Count - 1;
		TrashMan.despawn(squareItems[index]);
		squareItems.RemoveAt(index);
	}

	public void Clear()
	{
		for (int i = 0; i < circleItems.Count; i++)
		{
			TrashMan.despawn(circleItems[i]);
		}
		for (int j = 0; j < squareItems.Count; j++)
		{
			TrashMan.despawn(squareItems[j]);
		}
		circleItems.Clear();
		squareItems.Clear();
	}
}
