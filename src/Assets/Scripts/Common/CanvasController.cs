/*
 * Copies CameraController's camera and screen scale onto the canvas in Start, relying on that
 * controller's Awake having filled them.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour 
{
	[SerializeField]
	private Canvas canvas;

	void Start () 
	{
		canvas.worldCamera = CameraController.currCamera;
		canvas.scaleFactor = CameraController.screenScale;
	}
}
