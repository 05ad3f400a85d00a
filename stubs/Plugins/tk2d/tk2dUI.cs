// Stands in for 2D Toolkit's camera and UI pieces (tk2dCamera, tk2dUIItem with its touch, tk2dUIMask,
// tk2dUIProgressBar). The player taps or drags an item through the host hooks SimulateTap() and SimulateTouch().
using System;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	public tk2dUITouch Touch { get; private set; }

	// Host hook: a tap on this item (down, release, click), if it is active and enabled and its
	// collider, if it has one, is enabled (tk2d's raycast misses a disabled collider).
	public bool SimulateTap()
	{
		if (!enabled || !gameObject.activeInHierarchy || (collider != null && !collider.enabled))
			return false;
		Camera cam = tk2dCamera.Instance != null && tk2dCamera.Instance.camera != null ? tk2dCamera.Instance.camera : Camera.main;
		Touch = new tk2dUITouch { position = cam != null ? (Vector2)cam.WorldToScreenPoint(transform.position) : new Vector2(0, 0) };
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnReleaseUIItem != null) OnReleaseUIItem(this);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}

	// Host hook for a drag: the touch at a screen position; Began raises down, Ended release (no click).
	public void SimulateTouch(TouchPhase phase, Vector2 position)
	{
		Touch = new tk2dUITouch { position = position };
		if (phase == TouchPhase.Began && OnDownUIItem != null) OnDownUIItem(this);
		if (phase == TouchPhase.Ended && OnReleaseUIItem != null) OnReleaseUIItem(this);
	}
}

public class tk2dUIMask : MonoBehaviour
{
}

public class tk2dUIProgressBar : MonoBehaviour
{
}
