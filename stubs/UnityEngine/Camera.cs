// Stand-in for Unity's UnityEngine.Camera: an orthographic camera that keeps its settings and draws nothing;
// main is the enabled camera tagged "MainCamera"; ScreenToWorldPoint maps screen pixels to world units.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get {
				foreach (Component c in Engine.Components) {
					if (c is Camera camera && camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera") {
						return camera;
					}
				}
				return null;
			}
		}

		public void Render() { }

		// Orthographic, not rotated: orthographicSize is half the screen height in world units.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				p.y + (position.y - Screen.height / 2f) * unitsPerPixel,
				p.z + position.z);
		}
	}
}
