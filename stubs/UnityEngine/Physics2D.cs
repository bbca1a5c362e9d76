// Stand-in for Unity's 2D physics as the game uses it: Collider2D/CircleCollider2D/BoxCollider2D, RaycastHit2D,
// Physics2D.Raycast as a point query, and LayerMask.NameToLayer with a fixed layer table.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		internal virtual bool Contains(Vector2 point) { return false; }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override bool Contains(Vector2 point)
		{
			Vector2 center = transform.TransformPoint(offset);
			Vector3 scale = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			Vector2 d = point - center;
			return d.x * d.x + d.y * d.y <= r * r;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override bool Contains(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Mathf.Abs(local.x - offset.x) <= size.x / 2f && Mathf.Abs(local.y - offset.y) <= size.y / 2f;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		// The game casts with a zero direction: the first enabled collider of an active object containing the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// direction is ignored in this stub, unlike Unity, which casts along it and can hit
			// colliders away from origin.
			foreach (Component c in Engine.Components.ToArray()) {
				if (c is Collider2D collider && collider.isActiveAndEnabled && collider.Contains(origin)) {
					return new RaycastHit2D { collider = collider, point = origin };
				}
			}
			return new RaycastHit2D();
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			switch (layerName) {
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Window": return 8;
				default: return -1;
			}
		}
	}
}
