// Stand-in for the EZ GUI plug-in's EZScreenPlacement: keeps an object at a place on the screen, given in pixels
// from a screen edge (or the centre) and a distance in front of its camera, by moving it through the camera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN { NONE, SCREEN_LEFT, SCREEN_RIGHT, SCREEN_CENTER }
	public enum VERTICAL_ALIGN { NONE, SCREEN_TOP, SCREEN_BOTTOM, SCREEN_CENTER }

	public Camera renderCamera;
	/// <summary>Pixels added to the chosen edge on x and y; z is the distance in front of the camera.</summary>
	public Vector3 screenPos = new Vector3(0f, 0f, 10f);
	public HORIZONTAL_ALIGN horizontal = HORIZONTAL_ALIGN.SCREEN_LEFT;
	public VERTICAL_ALIGN vertical = VERTICAL_ALIGN.SCREEN_BOTTOM;

	void Start() { PositionOnScreen(); }

	/// <summary>Takes its camera (the main camera if none is set) and moves to the place it shows.</summary>
	public void SetCamera()
	{
		if (renderCamera == null)
			renderCamera = Camera.main;
		PositionOnScreen();
	}

	public void PositionOnScreen()
	{
		Camera cam = renderCamera != null ? renderCamera : Camera.main;
		if (cam == null)
			return;
		Rect r = cam.pixelRect;
		Vector3 now = cam.WorldToScreenPoint(transform.position);
		float x = horizontal == HORIZONTAL_ALIGN.NONE ? now.x : screenPos.x + r.x + r.width * (horizontal == HORIZONTAL_ALIGN.SCREEN_LEFT ? 0f : horizontal == HORIZONTAL_ALIGN.SCREEN_RIGHT ? 1f : 0.5f);
		float y = vertical == VERTICAL_ALIGN.NONE ? now.y : screenPos.y + r.y + r.height * (vertical == VERTICAL_ALIGN.SCREEN_BOTTOM ? 0f : vertical == VERTICAL_ALIGN.SCREEN_TOP ? 1f : 0.5f);
		transform.position = cam.ScreenToWorldPoint(new Vector3(x, y, screenPos.z));
	}

	/// <summary>Places this object, then every placed object under it (parents before children).</summary>
	public void PositionOnScreenRecursively()
	{
		foreach (EZScreenPlacement p in GetComponentsInChildren<EZScreenPlacement>(true))
			p.PositionOnScreen();
	}
}
