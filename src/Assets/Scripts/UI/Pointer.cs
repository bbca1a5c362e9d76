/*
 * Drives an on-screen hand sprite that demonstrates a gesture: bobbing at one point, alternating
 * between open and clicked sprites at one point, or dragging along a path of positions. Each
 * public entry point goes through Show, which stops any running coroutine before starting the one
 * for the chosen action, so only one animation runs at a time. For the move action, Update hides
 * the hand on any key or button press and, on mouse or touch release, replays the demonstration
 * after two seconds. Hide stops both coroutines and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pointer : BaseMonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Sprite handSprite;
    [SerializeField]
    private Sprite clickHandSprite;

    private Coroutine animationCoroutine;
    private Coroutine showAfterSecondsCoroutine;

    /// <summary>
    /// The last request is kept so ShowAfterSeconds can replay it unchanged.
    /// </summary>
    private E_ActionType actionType;
    private Vector3[] positions;

    private void Update()
    {
        if (actionType == E_ActionType.Move)
        {
            // On a press during a move demo, both coroutines stop and the sprite becomes fully
            // transparent, so the hand vanishes while the player acts. The object stays active, so
            // Update keeps running.
            if (Input.anyKeyDown)
            {
                if (showAfterSecondsCoroutine != null)
                    StopCoroutine(showAfterSecondsCoroutine);
                if (animationCoroutine != null)
                    StopCoroutine(animationCoroutine);

                spriteRenderer.color = new Color(1, 1, 1, 0);
            }
            else if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                // After release, the demo restarts from its first position two seconds later,
                // unless another press stops it first.
                showAfterSecondsCoroutine = StartCoroutine(ShowAfterSeconds(2));
            }
        }
    }

    public void ShowPoint(Vector3 position)
    {
        Show(E_ActionType.Point, new Vector3[] { position });
    }

    public void ShowClick(Vector3 position)
    {
        Show(E_ActionType.Click, new Vector3[] { position });
    }

    public void ShowMove(Vector3[] positions)
    {
        Show(E_ActionType.Move, positions);
    }

    private void Show(E_ActionType actionType, Vector3[] positions)
    {
        gameObject.SetActive(true);

        this.actionType = actionType;
        this.positions = positions;

        if (showAfterSecondsCoroutine != null)
            StopCoroutine(showAfterSecondsCoroutine);
        // Any pending delayed replay is superseded by this call.
        showAfterSecondsCoroutine = null;

        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);

        switch (actionType)
        {
            // Point and Click read only positions[0], so an empty array throws here.
            case E_ActionType.Point: animationCoroutine = StartCoroutine(PointAnimation(positions[0])); break;
            case E_ActionType.Click: animationCoroutine = StartCoroutine(ClickAnimation(positions[0])); break;
            case E_ActionType.Move: animationCoroutine = StartCoroutine(MoveAnimation(positions)); break;
        }
    }
    public void Hide()
    {
        if (showAfterSecondsCoroutine != null)
            StopCoroutine(showAfterSecondsCoroutine);
        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The replay restarts the stored animation from its beginning.
    /// </summary>
    private IEnumerator ShowAfterSeconds(float wait)
    {
        yield return new WaitForSeconds(wait);
        Show(actionType, positions);
    }

    private enum E_ActionType
    {
        Point,
        Click,
        Move,
    }

    private IEnumerator PointAnimation(Vector3 position)
    {
        // way is the vertical direction. On the first frame the position equals the target, so way
        // becomes -1. The hand moves down at 60 units per second until it is more than 20 below
        // the target, then moves back up. It therefore bobs within the band from y-20 to y; at 60
        // fps that is one unit per frame.
        float way = 0;
        spriteRenderer.color = Color.white;
        spriteRenderer.sprite = handSprite;
        transform.position = position;
        while (true)
        {
            if (transform.position.y >= position.y)
                way = -1;
            else if (transform.position.y < position.y - 20)
                way = 1;

            transform.position += Vector3.up * way * Time.deltaTime * 60;
            yield return null;
        }
    }

    private IEnumerator ClickAnimation(Vector3 position)
    {
        // The sprite switches every 0.4 s, a 0.8 s click cycle.
        spriteRenderer.color = Color.white;
        transform.position = position;
        while (true)
        {
            spriteRenderer.sprite = handSprite;
            yield return new WaitForSeconds(0.4f);
            spriteRenderer.sprite = clickHandSprite;
            yield return new WaitForSeconds(0.4f);
        }
    }

    private IEnumerator MoveAnimation(Vector3[] positions)
    {
        while (true)
        {
            Color spriteColor = Color.white;

            transform.position = positions[0];
            spriteRenderer.sprite = handSprite;

            // This fades in at 1.5 alpha per second, taking about 0.67 s. The last frame may push
            // alpha slightly above 1.
            spriteColor.a = 0;
            while (spriteColor.a < 1)
            {
                spriteColor.a += Time.deltaTime * 1.5f;
                spriteRenderer.color = spriteColor;
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);
            spriteRenderer.sprite = clickHandSprite;
            yield return new WaitForSeconds(0.2f);

            // The hand already sits on positions[0], so the first pass ends at once. It then
            // travels at 160 units per second. Each while exits only on exact equality, which
            // MoveTowards reaches once the target is within one step.
            for (int loop = 0; loop < positions.Length; loop++)
            {
                while (transform.position != positions[loop])
                {
                    transform.position = Vector3.MoveTowards(transform.position, positions[loop], Time.deltaTime * 160);
                    yield return null;
                }
            }
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.sprite = handSprite;

            // This fades out at 2 alpha per second, about 0.5 s, then waits 1 s before the loop
            // repeats.
            while (spriteColor.a > 0)
            {
                spriteColor.a -= Time.deltaTime * 2;
                spriteRenderer.color = spriteColor;
                yield return null;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Editor context-menu helpers that try each animation at fixed coordinates.
    /// </summary>
    [ContextMenu("TestShowPoint")]
    private void TestShowPoint()
    {
        Show(E_ActionType.Point, new Vector3[] { new Vector3(0, 0) });
    }

    [ContextMenu("TestShowClick")]
    private void TestShowClick()
    {
        Show(E_ActionType.Click, new Vector3[] { new Vector3(0, 0) });
    }

    [ContextMenu("TestShowMove")]
    private void TestShowMove()
    {
        Show(E_ActionType.Move, new Vector3[] { new Vector3(-136, -21), new Vector3(-6, -21), new Vector3(62, 43), new Vector3(126, -21)
            , new Vector3(126,-219) });
    }

    [ContextMenu("TestStop")]
    private void TestStop()
    {
        Hide();
    }
}
