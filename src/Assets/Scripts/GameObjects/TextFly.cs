/*
 * Shows a text at a position, moves it up 100 units per second for one second, then despawns it
 * through TrashMan; calling Show again restarts the motion from the new position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextFly : BaseMonoBehaviour
{
	private const float TIME = 1f;

	private const float SPEED = 100f;

	[SerializeField]
	private Text text;

	private Coroutine animationCoroutine;

	public void Show(string text, Vector3 position)
	{
		this.text.text = text;
		base.transform.position = position;
		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
		}
		animationCoroutine = StartCoroutine(Animation());
	}

	private IEnumerator Animation()
	{
		Vector3 position = base.transform.position;
		float time = 0f;
		while (time < TIME)
		{
			time += Time.deltaTime;
			position.y += SPEED * Time.deltaTime;
			base.transform.position = position;
			yield return null;
		}
		TrashMan.despawn(base.gameObject);
	}
}
