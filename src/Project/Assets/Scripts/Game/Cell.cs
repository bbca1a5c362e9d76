/*
 * Sets up a grid cell with its grid position, its tag and two trigger colliders, then switches
 * which collider is active. Initialize must run before Select or UnSelect, because those methods
 * use the colliders it adds. Right after Initialize both colliders are enabled. Select keeps only
 * the 28-radius circle, which fits inside the 64×64 square, and UnSelect keeps only the full box.
 */
using UnityEngine;

public class Cell : BaseMonoBehaviour
{
    public const string TAG = "Cell";

    public const float WIDTH = 64f;
    public const float HEIGHT = 64f;

    CircleCollider2D circleCollider2D;
    BoxCollider2D boxCollider2D;

    public Pos2 Pos { get; private set; }

    //==================================================================================================================
    public void Initialize(Vector3 position, Pos2 pos)
    {
        transform.localPosition = position;
        Pos = pos;
        tag = TAG;

        // Components are added on every call, so calling Initialize a second time stacks more
        // colliders on the same object.
        circleCollider2D = gameObject.AddComponent<CircleCollider2D>();
        circleCollider2D.isTrigger = true;
        circleCollider2D.radius = 28f;

        boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
        boxCollider2D.isTrigger = true;
        boxCollider2D.size = new Vector2(WIDTH, HEIGHT);
    }
    //==================================================================================================================
    public void Select()
    {
        circleCollider2D.enabled = true;
        boxCollider2D.enabled = false;
    }
    //==================================================================================================================
    public void UnSelect()
    {
        circleCollider2D.enabled = false;
        boxCollider2D.enabled = true;
    }
}
