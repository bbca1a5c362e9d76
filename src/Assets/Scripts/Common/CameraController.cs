/*
 * Sorts the screen into a tablet or phone layout by aspect ratio and publishes the result in
 * static fields. CanvasController reads those fields in Start, after this Awake has run. The
 * orthographic size is half the layout's reference height, so one world unit equals one reference
 * pixel.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	public const float SCREEN_TABLET_WIDTH = 768;
	public const float SCREEN_TABLET_HEIGHT = 1024;
	/// <summary>
	/// Of the MIDDLE values, only the aspect is used here, as the threshold between the two
	/// layouts.
	/// </summary>
	public const float SCREEN_TABLET_ASPECT = 0.75f;

	public const float SCREEN_PHONE_WIDTH = 540;
	public const float SCREEN_PHONE_HEIGHT = 960;
	public const float SCREEN_PHONE_ASPECT = 0.5625f;

	public const float SCREEN_MIDDLE_WIDTH = 640;
	public const float SCREEN_MIDDLE_HEIGHT = 960;
	public const float SCREEN_MIDDLE_ASPECT = 0.6666667f;


	public static Camera currCamera = null;

	public static bool isPhone;
	public static float screenAspect;
	public static float screenWidth;
	public static float screenHeight;
	public static float screenScale;

	void Awake () 
	{
		currCamera = GetComponent<Camera> ();
		// The float cast avoids integer division. For example, 1536x2048 gives 0.75, which is
		// above the threshold, so the tablet layout is used with a scale of 2.
		float aspect = (float)Screen.width / Screen.height;
		if (aspect > SCREEN_MIDDLE_ASPECT) {
			isPhone = false;
			screenWidth = SCREEN_TABLET_WIDTH;
			screenHeight = SCREEN_TABLET_HEIGHT;
			screenAspect = SCREEN_TABLET_ASPECT;
			screenScale = (float)Screen.height / SCREEN_TABLET_HEIGHT;
			currCamera.orthographicSize = 512f;
		} else {
			isPhone = true;
			screenWidth = SCREEN_PHONE_WIDTH;
			screenHeight = SCREEN_PHONE_HEIGHT;
			screenAspect = SCREEN_PHONE_ASPECT;
			// For example, 1080x1920 gives an aspect of 0.5625, which selects the phone layout
			// with a scale of 1920/960 = 2.
			screenScale = (float)Screen.height / SCREEN_PHONE_HEIGHT;
			currCamera.orthographicSize = 480f;
		}
	}
}
