using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages an abstract component of the Garage Car.</summary>
public class GC_Component : MonoBehaviour
{
    #region Static
    /// <summary>Indicates whether the GUI points are shown or not.</summary>
    private static bool bShowPoints;

    /// <summary>Indicates whether the tags are being showned or not.</summary>
    public static bool ShouldShowTags = true;

    /// <summary>Gets or sets a value indicating whether this <see cref="GC_Component"/> should display the tags.</summary>
    public static bool ShouldShowMenu
    {
        // Setting true only sticks while the camera is at the car location; from any other
        // location the menu stays hidden.
        get { return bShowPoints; }
        set
        {
            if (value)
            {
                if (GarageManager.instance.CurrentLocation == CameraLocations.Car)
                    bShowPoints = true;
                else
                    bShowPoints = false;
            }
            else
                bShowPoints = false;
        }
    }
    #endregion

    #region Values
    /// <summary>Object that is observed by the component (sometimes null).</summary>
    public GameObject ObservedObject;

    /// <summary>Localized string id on the component.</summary>
    public int TextId = 0;

    // storing this point in order to destroy it on script destroy
    protected GameObject point;

    /// <summary>The point's local position.</summary>
    [SerializeField]
    protected Vector3 PointLocalPosition = Vector3.zero;

    /// <summary>The name button holding the name of the component / changing the rotation.</summary>
    protected ClickableTag tagObject;
    #endregion

    #region Object Handling

    /// <summary>Indicates whether the script is active or not.</summary>
    protected bool isActive = true;

    /// <summary>Called on script start, after the gameObject inits.</summary>
    protected virtual void Start()
    {
        #region Point Initiating
        // get and initiate new point
        point = Instantiate(
            GarageManager.instance.MenuPrefabsAsset.PointMenuPrefabs.Point)
            as GameObject;
        point.transform.parent = transform;
        point.transform.localPosition = PointLocalPosition;

        // get and initiate new tag
        GameObject newTag = (GameObject)Instantiate(
            GarageManager.instance.MenuPrefabsAsset.PointMenuPrefabs.ClickableTag);
        newTag.transform.parent = transform;
        newTag.transform.localPosition = PointLocalPosition;
        tagObject = newTag.GetComponent<ClickableTag>();
        // Max with 1 means a TextId of 0 or below shows string id 1.
        tagObject.SetText(Mathf.Max(TextId, 1));
        tagObject.ShowOnStart = false;
        // The tag reacts through the point's touch handler, so the point must be created before
        // the tag.
        tagObject.ParentTouchHandler = point.GetComponent<TouchHandler>();

        // This finds the first text mesh anywhere under the component, which may not be the new
        // tag's.
        tk2dTextMesh tagComponent = GetComponentInChildren<tk2dTextMesh>();
        if (tagComponent)
            tagComponent.scale *= 2.0f;
        #endregion
    }

    /// <summary>Gets the index of the selected tier as an int.</summary>
    public virtual int GetSelectedTierInt() { return 0; }

    /// <summary>
    /// The point is parented to this object, so this also covers a point left behind if it was
    /// detached.
    /// </summary>
    private void OnDestroy()
    {
        if (point != null)
            Destroy(point);

        point = null;
    }

    /// <summary>Receives a touch event from the TouchablesHandler.</summary>
    /// <param name="touch">The touch object the was received.</param>
    public virtual void ReceiveTouch(TouchObject touch)
    {
        if (touch.Phase == "Ended")
        {
        }
    }

    /// <summary>Gets the number of possible tiers in the component.</summary>
    /// <returns>The number of tiers.</returns>
    public virtual int GetTierCount() { return 5; }

    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public virtual void TierSelected(int tierIndex){ }

    /// <summary>Do things when menu display has changed.</summary>
    public virtual void MenuDisplayChanged(bool newDisplay) { }

    /// <summary>Called once per frame.</summary>
    protected virtual void Update()
    {
        // display point state should be changed
        if (ShouldShowMenu != isActive)
        {
            // Recording the state first means MenuDisplayChanged and the particle calls run only
            // once per change, not every frame.
            isActive = ShouldShowMenu;
            MenuDisplayChanged(ShouldShowMenu);

            // Passing true also plays or stops the particle systems in the point's children.
            if (ShouldShowMenu)
                point.particleSystem.Play(true);
            else
                point.particleSystem.Stop(true);
        }
    }

    /// <summary>Called by Unity at drawing-time in the editor to deal with visuals.</summary>
    private void OnDrawGizmos()
    {
        // set the drawing color
        Gizmos.color = Color.green;

        // Calculating the world position of the point
        Vector3 position = transform.TransformPoint(PointLocalPosition);
        // Editor-only marker showing where the point will be spawned.
        Gizmos.DrawWireSphere(position, 0.1f);
    }
    #endregion
}
