/*
 * Draws a callout from the tag's origin to a floating text label: a three-point line bends out at
 * Angle to firstPoint, then runs horizontally to secondPoint, with the label centred between them.
 * Start creates the LineRenderer child, finds the text mesh and collider, and then calls Show,
 * which does nothing until isStarted is set. Each frame Update turns the tag toward the main
 * camera, recomputes the bend points for the current side sign, and eases currentPoint toward
 * targetPoint one segment at a time. Show, CheckForFlipping and Update all choose targetPoint from
 * isDisplayed and currentAnimatingIndex.
 */
using UnityEngine;

public class ClickableTag : TouchHandler
{
    /// <summary>
    /// Tilt in degrees of the first segment from the local x axis; the flip sign mirrors it, so
    /// both sides rise at the same angle.
    /// </summary>
    [Range(45f,90f)]
    public float Angle = 60f;

    /// <summary>
    /// Vertical offset added to the label position in Update only; an instant Show places the label
    /// without it.
    /// </summary>
    public float TextYOffset;
    public float DistanceToText = 2f;
    public float TextMargin = 1f;
    [Range(0,2)]
    public float AnimationTime = 0.3f;
    [Range(0, 2)]
    public float FollowTime = 0.5f;
    [Range(0, 0.25f)]
    public float LineWidth = 0.05f;
    /// <summary>
    /// Inverts whichever side sign comes from the viewport or from frozenSign.
    /// </summary>
    public bool Flipped;
    public bool ShowOnStart = true;
    public bool LockRotation;
    public bool FreezeFlippingOnStart;
    public int TextId;
    public bool isDisplayed { get; private set; }

    /// <summary>
    /// When true, CheckForFlipping uses frozenSign instead of sampling the viewport each frame.
    /// </summary>
    [HideInInspector]
    public bool isFlippingFrozen;

    /// <summary>
    /// When assigned, OnTouch forwards every touch to this handler instead of the base handling.
    /// </summary>
    public TouchHandler ParentTouchHandler;

    private LineRenderer line;
    private Vector3 firstPoint;
    private Vector3 secondPoint;
    private Vector3 currentPoint;
    private Vector3 targetPoint;
    private Vector3 vel;
    /// <summary>
    /// Label width along the tag's local x axis; it scales the horizontal segment.
    /// </summary>
    private float textSize=1;
    private tk2dTextMesh textMesh;
    private bool isStarted;
    /// <summary>
    /// 1 while vertex 1 (the bend) is being animated, 2 while vertex 2 (the end of the horizontal
    /// run) is.
    /// </summary>
    private int currentAnimatingIndex = 1;
    /// <summary>
    /// Side sign captured by FreezeFlipping, used while flipping is frozen.
    /// </summary>
    private float frozenSign = 1;

    private BoxCollider boxCollider;

	// Use this for initialization
    protected override void Start()
    {

        base.Start();
        // The line is parented at the tag's origin with identity rotation.
        var temp = (GameObject)Instantiate(GarageManager.instance.MenuPrefabsAsset.PointMenuPrefabs.LineRenderer);

        temp.transform.parent = transform;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localRotation = Quaternion.identity;

        line = temp.GetComponent<LineRenderer>();

        // Three vertices: the origin, the bend and the end of the horizontal run; only vertices 1
        // and 2 are moved later.
        line.SetVertexCount(3);
        line.SetWidth(LineWidth, LineWidth);

        // boxCollider stays null without a collider; SetText resizes it only when a collider
        // exists.
        boxCollider = collider ? (BoxCollider)collider : null;

        textMesh = (tk2dTextMesh) GetComponentInChildren(typeof(tk2dTextMesh));

        // Freezing first means the initial bend points use the side sampled right now.
        if (FreezeFlippingOnStart)
        {
            FreezeFlipping(true);        
        }

        CheckForFlipping();

        // isStarted must be set before Show, which otherwise returns early; Start always shows or
        // hides instantly.
        isStarted = true;
        if (ShowOnStart)
        {
            Show(true,true);
        }
        else
        {
            Show(false,true);
        }


    }
    /// <summary>
    /// Recomputes the side sign, label width and both bend points, then re-aims targetPoint for the
    /// current segment.
    /// </summary>
    void CheckForFlipping()
    {
        float sign = 1;
        if (isFlippingFrozen)
        {
            sign = frozenSign;
        }
        else
        {
            // Mathf.Sign returns 1 for zero, so a tag exactly at the viewport centre counts as the
            // right half.
            sign = Mathf.Sign((Camera.main.WorldToViewportPoint(transform.position).x - 0.5f));
        }
        sign *= Flipped ? -1 : 1;

        // The world-space bounds size is converted into local space and its x magnitude taken as
        // the label width.
        var size = transform.InverseTransformDirection(textMesh.renderer.bounds.size);
        textSize = Mathf.Abs(size.x);


        // Example: Angle 60, DistanceToText 2, sign 1 gives firstPoint (1, 1.73, 0); with
        // TextMargin 1 and textSize 3, secondPoint is (4, 1.73, 0) and the label sits at (2.5,
        // 1.73, 0).
        firstPoint = (Quaternion.Euler(0, 0, Angle * sign) * (Vector3.right * sign)) * DistanceToText;

        secondPoint = firstPoint + (Vector3.right * sign * TextMargin * textSize);
        // Re-aiming every frame keeps the animation chasing bend points that move as the camera or
        // label width changes.
        if (isDisplayed)
        {
            if (currentAnimatingIndex == 1)
            {
                targetPoint = firstPoint;
            }
            else
            {
                targetPoint = secondPoint;
            }
        }
        else
        {
            if (currentAnimatingIndex == 1)
            {
                targetPoint = Vector3.zero;
            }
            else
            {
                targetPoint = firstPoint;
            }
        }

    }
    void Update()
    {

        if (!LockRotation)
        {
            // Eases the rotation over FollowTime toward facing the main camera.
            iTween.RotateUpdate(gameObject, Quaternion.LookRotation((Camera.main.transform.position - transform.position).normalized).eulerAngles, FollowTime);
        }


        CheckForFlipping();
        if (textMesh)
        {

            textMesh.transform.localPosition = (firstPoint + secondPoint) / 2 + new Vector3(0, TextYOffset, 0);
        }

        // SetText runs every frame, refreshing the word and refitting the collider to it.
        SetText (TextId);


        // Each segment is damped with half of AnimationTime, so two segments take about
        // AnimationTime together.
        currentPoint = Vector3.SmoothDamp(currentPoint, targetPoint, ref vel, AnimationTime * 0.5f);


        if (isDisplayed)
        {
            if (currentAnimatingIndex == 1)
            {
                line.SetPosition(1, (currentPoint));
                // Within 0.1 units (squared distance 0.01) the bend counts as reached and the end
                // point starts moving out from it.
                if ((currentPoint - targetPoint).sqrMagnitude < 0.01f)
                {
                    targetPoint = secondPoint;
                    currentAnimatingIndex = 2;
                }
            }
            else 
            {
                // The bend is pinned while vertex 2 travels; the label appears only once the end
                // point arrives.
                line.SetPosition(1, (firstPoint));
                if ((currentPoint - targetPoint).sqrMagnitude < 0.01f)
                {
                    if(textMesh && !textMesh.gameObject.activeSelf)
                        textMesh.gameObject.SetActive(true);
                }
            }

            line.SetPosition(2, (currentPoint));

        }
        else
        {
            // Hiding runs in reverse: the label hides at once, the end retracts to the bend, then
            // the bend retracts to the origin with vertex 2 following.
            if (currentAnimatingIndex == 2)
            {

                if(textMesh)
                    textMesh.gameObject.SetActive(false);
                if ((currentPoint - targetPoint).sqrMagnitude < 0.01f)
                {
                    targetPoint = Vector3.zero;
                    currentAnimatingIndex = 1;
                }

            }
            else if (currentAnimatingIndex == 1)
            {
                line.SetPosition(1, (currentPoint));
            }

            line.SetPosition(2, (currentPoint));
        }
    }
    /// <summary>
    /// Captures the current viewport side; unfreezing lets CheckForFlipping sample it live again.
    /// </summary>
    public void FreezeFlipping(bool bFreeze)
    {
        isFlippingFrozen = bFreeze;

        if (bFreeze)
        {
            Vector3 point = Camera.main.WorldToViewportPoint(transform.position);
            frozenSign = Mathf.Sign((point.x - 0.5f));
        }
    }
    /// <summary>
    /// Fits the box collider to the label: size is the mesh bounds times the label's local scale,
    /// and the centre is carried from the label's space into the tag's local space.
    /// </summary>
    public void SetText(int textId)
    {
        TextId = textId;
        if (textMesh)
        {
            textMesh.text = GarageManager.instance.GetWordByID(TextId);
            if (collider)
            {
                var bounds = textMesh.GetComponent<MeshFilter>().sharedMesh.bounds;

                boxCollider.size = Vector3.Scale(bounds.size, textMesh.transform.localScale);

                boxCollider.center = transform.InverseTransformPoint(textMesh.transform.TransformPoint(bounds.center));
            }
        }
    }
    /// <summary>
    /// Instant mode snaps line, targets and label to the final state; otherwise only targetPoint
    /// changes and Update animates from the current segment.
    /// </summary>
    public void Show(bool bShow, bool instantly =false )
    {
        if (!isStarted)
            return;

        // The collider is enabled only while shown, so a hidden tag cannot be tapped.
        if (collider)
            collider.enabled = bShow;

        isDisplayed = bShow;
        if (instantly)
        {
            if (textMesh)
            {
                textMesh.transform.localPosition = (firstPoint + secondPoint) / 2;
            }
            if (bShow)
            {
                line.SetPosition(1, (firstPoint));
                line.SetPosition(2, (secondPoint));

                targetPoint = secondPoint;
                currentPoint = targetPoint;
                currentAnimatingIndex = 2;
                if(textMesh)
                    textMesh.gameObject.SetActive(true);
            }
            else
            {
                line.SetPosition(1, (Vector3.zero));
                line.SetPosition(2, (Vector3.zero));

                targetPoint = Vector3.zero;
                currentPoint = Vector3.zero;
                currentAnimatingIndex = 1;

                if(textMesh)
                    textMesh.gameObject.SetActive(false);
            }

        }
        else 
        {

            // Reversing mid-animation keeps the current segment and only swaps its target.
            if (bShow)
            {
                if (currentAnimatingIndex == 1)
                {
                    targetPoint = firstPoint;
                }
                else if (currentAnimatingIndex == 2)
                {
                    targetPoint = secondPoint;
                }

            }
            else
            {
                if (currentAnimatingIndex == 2)
                {
                    targetPoint = firstPoint;
                }
                else if (currentAnimatingIndex == 1)
                {
                    targetPoint = Vector3.zero;
                }
            }


        }
    }

    public override bool OnTouch(string whichManager, TouchObject touch)
    {
        if (ParentTouchHandler)
        {
            return ParentTouchHandler.OnTouch(whichManager,touch);
        }
        return base.OnTouch(whichManager,touch);
    }

}
