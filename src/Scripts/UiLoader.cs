/*
 * Turns the object in 45-degree steps about Z, roughly every 0.05 seconds.
 */
using UnityEngine;
 
public class UiLoader : BaseMonoBehaviour
{
	private float factor;

	private void Update() {
		factor += Time.deltaTime;
		if(factor < 0.05f)
			return;

		// Overshoot time is dropped, not carried over, so slow frames mean fewer steps.
		factor = 0f;
		transform.Rotate(0f, 0f, 45f);
	}
}
