/*
 * Moves this object from a start to an end point over a set number of seconds, adds a curve-based
 * offset along the way, and then despawns it one second after it arrives. Init resets the trail,
 * places the object and restarts the Animation coroutine, stopping any earlier run so that only
 * one coroutine drives the transform.
 */
using System.Collections;
using UnityEngine;

public class Bulet : BaseMonoBehaviour
{
    [SerializeField] TrailRenderer trailRenderer;
    [SerializeField] AnimationCurve animationCurve;

    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 currPosition;
    float time;

    Coroutine animationCoroutine;

    public void Init(Vector3 startPosition, Vector3 endPosition, float time)
    {
        // Clear the trail before the object jumps to the new start, so no streak is drawn from its
        // previous position.
        trailRenderer.Clear();
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.time = time;
        this.transform.position = this.startPosition;

        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);

        animationCoroutine = StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        float factor = 0f;
        while (factor < 1f)
        {
            factor += Time.deltaTime / time;
            // Clamping makes the last frame land exactly at factor 1, so the loop ends on the
            // curve's final value.
            if (factor > 1f)
                factor = 1f;

            currPosition = Vector3.Slerp(startPosition, endPosition, factor);

            // The same curve value goes to both x and y, so the offset is diagonal: a value of 5
            // shifts the point by +5 on each axis.
            currPosition.x += animationCurve.Evaluate(factor);
            currPosition.y += animationCurve.Evaluate(factor);
            currPosition.z = -10;

            transform.position = currPosition;
            yield return null;
        }

        yield return new WaitForSeconds(1);
        TrashMan.despawn(gameObject);
    }
}
