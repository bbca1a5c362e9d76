/*
 * Flies the object from a start to an end position over a given time, easing x and y with separate
 * curves while spinning it. Once it arrives, it waits one second and despawns.
 */
using System.Collections;
using UnityEngine;

public class Key : BaseMonoBehaviour
{
	[SerializeField]
	private AnimationCurve xAnimationCurve;

	[SerializeField]
	private AnimationCurve yAnimationCurve;

	private Vector3 startPosition;

	private Vector3 endPosition;

	private Vector3 currPosition;

	private float time;

	private Coroutine animationCoroutine;

	public void Init(Vector3 startPosition, Vector3 endPosition, float time)
	{
		this.startPosition = startPosition;
		this.endPosition = endPosition;
		currPosition = startPosition;
		this.time = time;
		base.transform.position = this.startPosition;
		// Stopping the running animation keeps a repeated Init from having two coroutines move the
		// same transform.
		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
		}
		animationCoroutine = StartCoroutine(Animation());
	}

	private IEnumerator Animation()
	{
		float factor = 0f;
		while (factor < 1f)
		{
			// The factor goes from 0 to 1 over `time` seconds. With a time of 2 at 60 fps, it
			// grows by about 0.008 per frame. A time of 0 yields infinity, which is clamped, so
			// the flight ends in one frame.
			factor += Time.deltaTime / time;
			if (factor > 1f)
			{
				factor = 1f;
			}
			currPosition.x = startPosition.x + (endPosition.x - startPosition.x) * xAnimationCurve.Evaluate(factor);
			currPosition.y = startPosition.y + (endPosition.y - startPosition.y) * yAnimationCurve.Evaluate(factor);
			currPosition.z = -10f;
			base.transform.position = currPosition;
			base.transform.Rotate(0f, 0f, 45f * Time.deltaTime);
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		TrashMan.despawn(base.gameObject);
	}
}
