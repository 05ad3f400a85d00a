/*
 * Keeps this object at a fixed offset from the minimum corner of TargetRenderer's bounds, so it
 * follows the renderer as it moves or resizes. The offset is captured in Awake, or on the first
 * Update that finds a renderer if none was set at Awake.
 */
using UnityEngine;

public class CurrencyIconAnchor : MonoBehaviour {

	public Renderer TargetRenderer;
	
	private Vector3 originalOffset;
	private bool bOriginalRegistered;
	private Vector3 originalTargetSize = Vector3.one;

	private void Awake()
	{
		if (TargetRenderer)
		{
			bOriginalRegistered = true;
			originalOffset = transform.position - TargetRenderer.bounds.min;
			originalTargetSize = TargetRenderer.bounds.size;
			// A flat renderer gets depth 1 so the cyan gizmo still has size.
			originalTargetSize.z = originalTargetSize.z == 0 ? 1 : originalTargetSize.z;
		}
	}

	// Update is called once per frame
	void Update () {
		if(TargetRenderer)
		{
			if (bOriginalRegistered)
			{
				transform.position = TargetRenderer.bounds.min + originalOffset;
			}
			else
			{
				bOriginalRegistered = true;
				originalOffset = transform.position - TargetRenderer.bounds.min;
				originalTargetSize = TargetRenderer.bounds.size;
				originalTargetSize.z = originalTargetSize.z == 0 ? 1 : originalTargetSize.z;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(TargetRenderer.bounds.center, originalTargetSize);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(TargetRenderer.bounds.center, TargetRenderer.bounds.size);
	}
}
