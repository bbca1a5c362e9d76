/*
 * Rotates the object about Z by angle every frame, so speed depends on frame rate.
 */
using UnityEngine;
 
public class UiRotation : BaseMonoBehaviour
{
	[SerializeField]
	private float angle;

	private void Update() {
		transform.Rotate(0f, 0f, angle);
	}
}
