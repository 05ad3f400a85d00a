// Stands in for 2D Toolkit's camera and UI pieces (tk2dCamera, tk2dUIItem with its touch, tk2dUIMask,
// tk2dUIProgressBar). The player taps an item through the host hook tk2dUIItem.SimulateTap().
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

	// Host hook: a tap on this item (down, release, click), if it is active and enabled.
	public bool SimulateTap()
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		Camera cam = tk2dCamera.Instance != null && tk2dCamera.Instance.camera != null ? tk2dCamera.Instance.camera : Camera.main;
		Touch = new tk2dUITouch { position = cam != null ? (Vector2)cam.WorldToScreenPoint(transform.position) : new Vector2(0, 0) };
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnReleaseUIItem != null) OnReleaseUIItem(this);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}
}

public class tk2dUIMask : MonoBehaviour
{
}

public class tk2dUIProgressBar : MonoBehaviour
{
}
