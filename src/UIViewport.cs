/*
 * On every late update, projects two world markers through a source camera onto the screen. It
 * turns them into a viewport rect for this camera, scaled to 0–1, and sets the orthographic size
 * in proportion to that rect's height.
 */
using UnityEngine;

/// <summary>
/// This script lets you adjust the rect property of the camera to display only a portion of the screen.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 screenSize = new Vector3(Screen.width, Screen.height);
			Vector3 topLeftScreenPos = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightScreenPos = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// The viewport origin is at the bottom-left, so y comes from bottomRight. For example,
			// markers at y 600 and 200 on an 800-high screen give y 0.25 and height 0.5.
			Rect rect = new Rect(topLeftScreenPos.x / screenSize.x, bottomRightScreenPos.y / screenSize.y,
				(bottomRightScreenPos.x - topLeftScreenPos.x) / screenSize.x,
				(topLeftScreenPos.y - bottomRightScreenPos.y) / screenSize.y);

			float size = fullSize * rect.height;

			// The values are written only when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
