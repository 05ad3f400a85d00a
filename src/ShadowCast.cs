/*
 * Pins a shadow object to the ground under its parent by raycasting straight down each frame, in
 * Update or LateUpdate as chosen. The shadow sits at the hit point plus YOffset. It shrinks as the
 * ground moves away from a reference height stored in originalY, and with no ground hit it is
 * scaled to zero.
 */
using UnityEngine;

public class ShadowCast : MonoBehaviour
{
    [SerializeField, Button] bool updateOriginalY = false;
    /// <summary>
    /// Vertical offset from the parent, captured in the editor through the updateOriginalY button.
    /// </summary>
    [SerializeField, ReadOnlyProperty] float originalY;
    [SerializeField] LayerMask RayCastLayers;

    [SerializeField] float YOffset = 0.1f;
    [SerializeField] float raycastStartY = 5f;
    /// <summary>
    /// The height gap at which the shadow reaches zero scale.
    /// </summary>
    [Range(1, 1000), SerializeField] float scaleDistance = 70f;

    [SerializeField] bool alignWithParent = false;

    public enum EUpdateType
    {
        Update,
        LateUpdate
    }

    [SerializeField]
    EUpdateType updateType = EUpdateType.Update;

    Transform parent;
    Vector3 originalScale;
    Quaternion originalRotation;
	Quaternion originalWorldRotation;
	float originalWorldY;

    void Start()
    {
        parent = this.transform.parent;
        this.originalScale = this.transform.localScale;
        originalRotation = this.transform.localRotation;
        originalWorldRotation = this.transform.rotation;
    }

    void LateUpdate()
    {
        // LateUpdate runs after all Update calls, so choosing it lets the shadow follow a parent
        // that moved in Update that frame.
        if (updateType == EUpdateType.LateUpdate)
        {
            if (parent)
            {
                PinShadow();
            }
        }
    }

    void Update()
    {
        if (updateType == EUpdateType.Update)
        {
            if (parent)
            {
                PinShadow();
            }
        }
    }

    void OnValidate()
    {
        // The flag is not cleared here, so originalY is recomputed on every validation while it
        // stays set.
        if (updateOriginalY)
        {
            UpdateOriginalY();
        }
    }

    public void UpdateOriginalY()
    {
        originalY = this.transform.position.y - this.transform.parent.position.y;
    }

    void PinShadow()
    {
        RaycastHit hit;
        Vector3 down = -Vector3.up;
        // Starts raycastStartY above the parent so that ground slightly above its pivot is still
        // hit.
        Vector3 start = parent.position + Vector3.up * raycastStartY;

        originalWorldY = parent.TransformPoint(new Vector3(0, originalY, 0)).y;
      
        if (Physics.Raycast(start, down, out hit, 1000f, RayCastLayers))
        {
			
			float distance = hit.point.y - originalWorldY;

			// With originalWorldY at 10 and ground at 3, the gap is 7; at the default 70, that
			// gives 0.1, so the shadow is drawn at 0.9 of its original scale. Gaps of 70 or more
			// scale it to zero.
			float distanceRatio = Mathf.Abs(distance) / scaleDistance;

            distanceRatio = 1 - Mathf.Clamp01(distanceRatio);
				
			this.transform.localPosition = Vector3.zero;

			if (!alignWithParent)
			{
				// Faces into the surface, with up built from the parent's right axis, so the
				// shadow turns with the parent's heading.
				this.transform.rotation = Quaternion.LookRotation(-hit.normal, Vector3.Cross(-this.transform.parent.right, -hit.normal));
			}
			else
			{
				this.transform.localRotation = originalRotation;
			}
			this.transform.localScale = distanceRatio * originalScale;
			Vector3 normal = hit.normal;
            Vector3 forward = parent.forward;

            if (alignWithParent)
            {
                // In this mode, the forward axis follows the surface normal and up points opposite
                // the parent's forward.
                this.transform.rotation = Quaternion.LookRotation(normal, -forward);
            }
            this.transform.position = hit.point + new Vector3(0f, YOffset, 0f);
		}
		else
		{
			this.transform.localScale = Vector3.zero;
		}
	}

}
