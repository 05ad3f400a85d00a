/*
 * Drags a content container along one axis inside a collider-bounded window and lets it coast
 * after release. Touch down and release arrive as tk2dUIItem events from ScrollableArea. Update
 * then moves a follower point toward the finger's world position with SmoothDamp and adds the
 * resulting velocity to the container. It clamps the container's local position between limits
 * that CalculateContentExtents computes. CalculateMinMax must run before CalculateContentExtents,
 * because the window length read there comes from localMin and localMax, and Start does this for
 * the first measurement.
 */
using UnityEngine;

public class ScrollArea : MonoBehaviour {

	public GameObject ContentContainer; //The container to be scrolled

	[Range(0,20)]
	public float Threshold; //When the scrolling ends

	[SerializeField] private tk2dUIItem ScrollableArea; //The bounding box area that can be scrolled within
	[SerializeField] private bool IsVertical; //Scroll along the specified axis. 
	
	private Vector2 oldTouchPosition;
	private bool IsScrolling = false;
	private bool TouchDown = false;

	private Vector3 targetPositon;
    private Vector3 vel = Vector3.zero;

	/// <summary>
	/// Window corners of this object's collider, in this transform's local space.
	/// </summary>
	private Vector3 localMin , localMax;
	private Vector3 originalLocalPosition;
	/// <summary>
	/// Clamp limits for the container's position; both equal originalLocalPosition when the content
	/// is no longer than the window.
	/// </summary>
	private Vector3 localRealMin , localRealMax;
	private Vector3 WorldRealMin , WorldRealMax;

    private Vector3 contentCenter, contentExtents;

    private Vector3 firstTouchWorldPosition;
    private Vector3 newTouchWorldPosition;

    [Range(0,3)]
    [SerializeField] private float smoothTime = 0.5f; //time it takes to momentum coast to end

	// Use this for initialization
	void Start () {
		// Rest position of the container in this transform's space; CalculateContentExtents moves
		// the container back here before measuring.
		originalLocalPosition = transform.InverseTransformPoint(ContentContainer.transform.position);
		CalculateMinMax();
	}

	public void CalculateMinMax()
	{
		// Converting the collider's world bounds corners into local space lets the window length
		// be read along this transform's own axes.
		localMin = transform.InverseTransformPoint(collider.bounds.min);
		localMax = transform.InverseTransformPoint(collider.bounds.max);
	}

    [SerializeField]
    [Button]
    bool calculate = false;
    private Vector3 size;
    private Vector3 center;
	/// <summary>
	/// OnValidate runs on inspector edits, so ticking calculate remeasures the content while
	/// editing.
	/// </summary>
	void OnValidate () {
		if(calculate)
		{
            CalculateContentExtents();
		}
	}

	void OnEnable()
	{
        ScrollableArea.OnDownUIItem += contentContainer_OnDown;
        ScrollableArea.OnReleaseUIItem += contentContainer_OnRelease;

        oldTouchPosition = ScrollableArea.Touch.position;
        targetPositon = transform.InverseTransformPoint(ContentContainer.transform.position);
	}

	void OnDisable()
	{
        ScrollableArea.OnDownUIItem -= contentContainer_OnDown;
        ScrollableArea.OnReleaseUIItem -= contentContainer_OnRelease;
		
	}

    /// <summary>
    /// Release keeps the follower point and vel as they are, so Update's coasting branch continues
    /// the motion from where the drag left off.
    /// </summary>
    void contentContainer_OnRelease(tk2dUIItem item)
    {
        TouchDown = false;
        IsScrolling = true;
        
        
    }

    void contentContainer_OnDown(tk2dUIItem item)
    {

        TouchDown = true;
        // The touch's screen position goes through the UI camera into world space. The cross axis
        // and z are then copied from the container, so the drag vector points only along the
        // scroll axis.
        Vector3 p = GarageManager.instance.UICamera.camera.ScreenToWorldPoint(ScrollableArea.Touch.position);
        if (IsVertical)
            p.x = ContentContainer.transform.position.x;
        else
            p.y = ContentContainer.transform.position.y;
        p.z = ContentContainer.transform.position.z;

        // Follower and finger start at the same point, so nothing moves until the finger does.
        firstTouchWorldPosition = p;
        newTouchWorldPosition = firstTouchWorldPosition;
                
    }

    /// <summary>
    /// The component extents (which is not the same as the 3D collider extents)
    /// has to be recalculated every time the components modifies it's size.
    /// For example, a sale label appears only if the component is for sale (and 0 items are owned)
    /// </summary>
    public void CalculateContentExtents()
    {
        // Moving back to rest first makes the bounds, and the limits derived from them,
        // independent of the current scroll offset.
        ContentContainer.transform.position = transform.TransformPoint(originalLocalPosition);

        Bounds b = new Bounds(); //world

        // Only active renderers under the container count; with none, the bounds stay zero-sized
        // at the world origin.
        Renderer[] renderers = ContentContainer.GetComponentsInChildren<Renderer>(false);
        int renderersCount = renderers.Length;
        if (renderersCount > 0)
        {
            b = renderers[0].bounds;
        }
        for (int i = 0; i < renderersCount; i++)
        {
            Renderer render = renderers[i];
            b.Encapsulate(render.bounds);
        }

        contentCenter = b.center;
        contentExtents = b.extents;

        float contentLength = 0f;
        float colliderLength = 0f;
        if (IsVertical)
        {
            contentLength = b.size.y;
            colliderLength = Mathf.Abs(localMax.y - localMin.y);
        }
        else
        {
            contentLength = b.size.x;
            colliderLength = Mathf.Abs(localMax.x - localMin.x);
        }

        if (contentLength >= colliderLength)
        {
            // Example, vertical: window local y from -2 to 2 and content at rest from -5 to 1. The
            // min becomes rest+1, where the top edge meets the window top, and the max becomes
            // rest+3, where the bottom edge meets the window bottom.
            localRealMin = originalLocalPosition + (localMax - transform.InverseTransformPoint(contentCenter + contentExtents));
            localRealMax = originalLocalPosition + (localMin - transform.InverseTransformPoint(contentCenter - contentExtents));
        }
        else
        {            
            // Content shorter than the window: both limits equal the rest position, so clamping
            // pins it there.
            localRealMin = localRealMax = originalLocalPosition;
        }

        size = b.size;
        center = b.center;

        WorldRealMin = transform.TransformPoint(localRealMin);
        WorldRealMax = transform.TransformPoint(localRealMax);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(center, size);
    }

    public void InvokeCalculateContentExtents(float time)
    {
        // Invoke finds the method by its name string, so renaming CalculateContentExtents breaks
        // this delayed call; time is in seconds.
        Invoke("CalculateContentExtents", time);
    }
    

    void Update()
    {
        float position = 0f;

        if (TouchDown)
        {
            newTouchWorldPosition = GarageManager.instance.UICamera.camera.ScreenToWorldPoint(ScrollableArea.Touch.position);
            //Make sure there's no forward movements
            if (IsVertical)
                newTouchWorldPosition.x = ContentContainer.transform.position.x;
            else
                newTouchWorldPosition.y = ContentContainer.transform.position.y;
            newTouchWorldPosition.z = ContentContainer.transform.position.z;

            //Drawing debug vector
            if (GameInfo.USE_DEBUG)
                Debug.DrawLine(firstTouchWorldPosition, newTouchWorldPosition);

            // vel carries SmoothDamp's velocity across frames and from dragging into coasting, so
            // the container moves at the follower's smoothed speed instead of jumping to the
            // finger.
            firstTouchWorldPosition = Vector3.SmoothDamp(firstTouchWorldPosition, newTouchWorldPosition, ref vel, smoothTime);

            ContentContainer.transform.position += vel * Time.deltaTime;

            if (IsVertical)
            {
                // Clamping is done on local position along the scroll axis only, using the limits
                // from the last CalculateContentExtents call.
                position = Mathf.Clamp(ContentContainer.transform.localPosition.y, localRealMin.y, localRealMax.y);
                ContentContainer.transform.localPosition = new Vector3(ContentContainer.transform.localPosition.x, position, ContentContainer.transform.localPosition.z);
            }
            else
            {
                position = Mathf.Clamp(ContentContainer.transform.localPosition.x, localRealMin.x, localRealMax.x);
                ContentContainer.transform.localPosition = new Vector3(position, ContentContainer.transform.localPosition.y, ContentContainer.transform.localPosition.z);
            }
        }
        else if (IsScrolling)
        {
            // Coasting ends once the follower has nearly reached the last finger point; that frame
            // neither moves nor clamps the container.
            if ((firstTouchWorldPosition - newTouchWorldPosition).sqrMagnitude < Threshold)
            {
                IsScrolling= false;
                return;
            }
            firstTouchWorldPosition = Vector3.SmoothDamp(firstTouchWorldPosition, newTouchWorldPosition, ref vel, smoothTime);
            ContentContainer.transform.position += vel * Time.deltaTime;

            if (IsVertical)
            {
                position = Mathf.Clamp(ContentContainer.transform.localPosition.y, localRealMin.y, localRealMax.y);
                ContentContainer.transform.localPosition = new Vector3(ContentContainer.transform.localPosition.x, position, ContentContainer.transform.localPosition.z);
            }
            else
            {
                position = Mathf.Clamp(ContentContainer.transform.localPosition.x, localRealMin.x, localRealMax.x);
                ContentContainer.transform.localPosition = new Vector3(position, ContentContainer.transform.localPosition.y, ContentContainer.transform.localPosition.z);
            }
        }
    }

	

	
}
