/*
 * Shows a floating panel that lists the tiers of a selected car part, with an animated line
 * joining the part to the panel. SelectComponent is the entry point: it stores the part, rebuilds
 * one item per tier through SetTiersCount and flips bDisplayed, whose setter runs OnShow or
 * OnHide. OnShow starts a chain of iTween value tweens that draw the line in two segments and then
 * grow the background height, after which OnTweenScaleComplete reveals and marks the items. Each
 * frame Update keeps the panel on the screen side opposite the part, turns it toward the camera
 * and rewrites the line vertices from linePoints.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class CustomizationWindow : MonoBehaviour
{
    /// <summary>
    /// Border drawn around the background; its height is collapsed and regrown with the background,
    /// but its full scale is (1,1,1) rather than the background's saved scale.
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite OuterBorderSprite;
    /// <summary>
    /// Size of one tier row: the background is Spacing.x + ItemDimension.x wide and Spacing.y plus
    /// ItemDimension.y per tier high, so the defaults with three tiers give 680 by 700.
    /// </summary>
    public Vector2 ItemDimension = new Vector2(670.0f, 200.0f);
    public Vector2 Spacing = new Vector2(10.0f, 100.0f);

    /// <summary>
    /// The part the panel points at; while it is null, Update hides the panel every frame.
    /// </summary>
    [HideInInspector]
    public Transform ObjectTransform;
    public GameObject ItemPrefab;

    /// <summary>
    /// Depth in front of the main camera, used as the z of the viewport point the panel is placed
    /// at.
    /// </summary>
    [Range(5.0f, 20.0f)]
    public float DistanceFromCamera = 5.0f;

    [Range(0.1f, 2.0f)]
    [SerializeField]
    private float smoothTime = 0.5f;
    
    /// <summary>
    /// Each of the three stages (two line segments and the height grow) lasts a quarter of this, so
    /// the default 0.2 gives 0.05 seconds per stage.
    /// </summary>
    [Range(0.1f, 2.0f)]
    [SerializeField]
    private float displayTime = 0.2f;

    public tk2dTextMesh Title;

    private bool isShown = true;
    /// <summary>
    /// Points in the panel's local space: index 0 is the moving tip written by OnTweenLineUpdate,
    /// and indexes 1 and 2 are the two top corners taken from the mesh bounds.
    /// </summary>
    private List<Vector3> linePoints = new List<Vector3>();
    private LineRenderer line;
    /// <summary>
    /// Stage of the line animation: 0 while hidden, 2 while the first segment grows toward a top
    /// corner, 3 once the second segment along the top edge has started.
    /// </summary>
    private int lineVertices;

    /// <summary>
    /// Minimum and maximum corners of the background mesh bounds at full size, refreshed by
    /// UpdateBounds.
    /// </summary>
    private Vector3 localUpperLeft;
    private Vector3 localLowerRight;
    /// <summary>
    /// SmoothDamp velocity carried between frames for the panel position.
    /// </summary>
    private Vector3 vel;

    /// <summary>
    /// True while a line segment tween runs; Update uses it to choose which points the line
    /// follows.
    /// </summary>
    private bool isTweening;

    private tk2dSlicedSprite sprite;

    private int itemsCount;
    private List<CustomizationMenuItem> tierItems;
    /// <summary>
    /// Every tween in the show chain uses this name, so StopByName in OnShow and OnHide cancels
    /// whichever stage is running.
    /// </summary>
    private string currentTweenName = "lineTween";

    private GC_Component partComponent;

    /// <summary>
    /// Background scale read in Start; it is the target of the grow tween and the x kept when the
    /// height is collapsed.
    /// </summary>
    private Vector2 backgroundOriginalScale;

    private int lastSelectedIndex;

    /// <summary>
    /// Setting a new value runs OnShow or OnHide before isShown and the active state change;
    /// assigning the current value does nothing, which is why SelectComponent writes false and then
    /// true to restart the show.
    /// </summary>
    public bool bDisplayed
    {
        get
        {
            return isShown;
        }
        private set
        {
            if (value != isShown)
            {
                if (value)
                {
                    OnShow();
                }
                else
                {
                    OnHide();
                }

                isShown = value;
                gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Creates the line from the garage prefab under this panel, saves the background scale and
    /// measures the bounds, then starts with no tiers and a zero-height, closed window; requires
    /// GarageManager.instance.
    /// </summary>
    private void Start()
    {
        GameObject ln = Instantiate(GarageManager.instance.MenuPrefabsAsset.PointMenuPrefabs.LineRenderer) as GameObject;
        ln.transform.parent = transform;
        ln.transform.localPosition = Vector3.zero;

        line = ln.GetComponent<LineRenderer>();
        line.useWorldSpace = true;
        line.SetPosition(1, Vector3.zero);

        sprite = GetComponent<tk2dSlicedSprite>();
        backgroundOriginalScale = new Vector2(sprite.scale.x, sprite.scale.y);
        UpdateBounds();
        tierItems = new List<CustomizationMenuItem>();
        SetTiersCount(0);
        
        sprite.scale = new Vector3(1.0f, 0f, 1f);
        OuterBorderSprite.scale = new Vector3(1.0f, 0f, 1.0f);
        sprite.Build();
        OuterBorderSprite.Build();
    }

    private void OnDestroy()
    {
        if (line != null)
        {
            Destroy(line.gameObject);
        }
        line = null;
    }

    /// <summary>
    /// In play mode, inspector edits such as DistanceFromCamera move the panel at once to the
    /// right-hand resting spot (viewport 0.75, 0.8) and turn it toward the camera, without Update's
    /// smoothing.
    /// </summary>
    private void OnValidate()
    {
        if (Application.isPlaying && Camera.main != null)
        {
            Vector3 cameraWorld = new Vector3(0.75f, 0.8f, DistanceFromCamera);
            transform.position = Camera.main.ViewportToWorldPoint(cameraWorld);

            Vector3 up = Vector3.Cross((Camera.main.transform.position - transform.position).normalized,
                Vector3.left);
            transform.LookAt(Camera.main.transform, up);
        } 
    }

    /// <summary>
    /// Applies the full scales before reading the mesh bounds so the stored corners match the open
    /// window, then sets the heights back to zero so the window stays closed until the grow tween;
    /// needs sprite and backgroundOriginalScale from Start.
    /// </summary>
    private void UpdateBounds()
    {
        sprite.scale = new Vector3(backgroundOriginalScale.x, backgroundOriginalScale.y, 1.0f);
        OuterBorderSprite.scale = new Vector3(1.0f, 1.0f, 1.0f);

        MeshFilter mf = GetComponent<MeshFilter>();
        Bounds b = mf.mesh.bounds;

        localUpperLeft = b.min;
        localLowerRight = b.max;

        sprite.scale = new Vector3(backgroundOriginalScale.x, 0f, 1f);
        OuterBorderSprite.scale = new Vector3(1.0f, 0f, 1.0f);
    }

    /// <summary>
    /// Destroys every current tier item, resizes both sprites for tierCount rows, then spawns and
    /// links one item per row; with zero tiers only the spacing height is used and no items are
    /// made.
    /// </summary>
    public void SetTiersCount(int tierCount)
    {
        itemsCount = tierCount;

        foreach (CustomizationMenuItem item in tierItems)
        {
            Destroy(item.gameObject);
        }

        tierItems.Clear();

        if (tierCount == 0)
        {
            sprite.dimensions = new Vector2(Spacing.x + ItemDimension.x, Spacing.y);
            OuterBorderSprite.dimensions = new Vector2(Spacing.x + ItemDimension.x, Spacing.y);
            sprite.Build();
            OuterBorderSprite.Build();
            UpdateBounds();
            return;
        }

        float width = Spacing.x + ItemDimension.x;
        float height = Spacing.y + (ItemDimension.y * tierCount);
        sprite.dimensions = new Vector2(width, height);
        sprite.Build();
        OuterBorderSprite.dimensions = new Vector2(width, height);
        OuterBorderSprite.Build();
        UpdateBounds();

        // Bounds min minus max, so this is negative for a mesh with height. For a 700-unit-tall
        // mesh and three tiers, nonSpacedHeight is -700 and the step is -672 / 3 = -224, so items
        // 0, 1 and 2 get local y 14 + 224 * (i + 1): 238, 462 and 686.
        float nonSpacedHeight = (localUpperLeft - localLowerRight).y;
        float distanceBetweenItems = (nonSpacedHeight * 0.96f) / tierCount;

        for (int i = 0; i < tierCount; i++)
        {
            GameObject it = (GameObject)Instantiate(ItemPrefab);
            it.transform.parent = this.transform;
            it.transform.localPosition = new Vector3(0, (-nonSpacedHeight * 0.02f) - ((i + 1) * distanceBetweenItems), 0);
            it.transform.localRotation = Quaternion.identity;

            CustomizationMenuItem itemObj = it.GetComponent<CustomizationMenuItem>();
            itemObj.SetTierIndex(i);
            // Each item gets the current partComponent, which SelectComponent sets before calling
            // this.
            itemObj.LinkToCarComponent(partComponent);
            tierItems.Add(itemObj);
        }
    }

    /// <summary>
    /// Shows or hides the title and every tier item together; the title text is looked up through
    /// partComponent, so a part must be set when showing.
    /// </summary>
    private void ShowItems(bool bShow)
    {
        if (Title)
        {
            Title.gameObject.SetActive(bShow);

            if (bShow)
            {
                Title.text = GarageManager.instance.GetWordByID(partComponent.TextId);
            }
        }

        foreach (CustomizationMenuItem item in tierItems)
        {
            item.gameObject.SetActive(bShow);
        }
    }

    private void Update()
    {
        // if there's nothing to show, hide it, bitch
        if (!ObjectTransform)
        {
            bDisplayed = false;
            return;
        }

        // The panel goes to the screen half opposite the part: a part right of centre puts it at
        // viewport x 0.25 (bLeft), otherwise at 0.75, in both cases at height 0.8.
        Vector3 containerViewport = Camera.main.WorldToViewportPoint(ObjectTransform.position);
        Vector3 viewport = new Vector3(0.0f, 0f, DistanceFromCamera);
        bool bLeft = false;

        if (containerViewport.x > 0.5f)
        {
            viewport.x = 0.25f;
            bLeft = true;
        }
        else
        {
            viewport.x = 0.75f;
        }

        viewport.y = 0.8f;
        // SmoothDamp eases toward the target over about smoothTime, keeping vel between frames.
        transform.position = Vector3.SmoothDamp(transform.position, Camera.main.ViewportToWorldPoint(viewport), ref vel, smoothTime);

        Vector3 normalized = (Camera.main.transform.position - transform.position).normalized;
        // The cross product with world left gives LookAt an up vector perpendicular to the
        // direction toward the camera.
        Vector3 up = Vector3.Cross(normalized, Vector3.left);
        transform.LookAt(Camera.main.transform, up);

        // check if we want to update our points
        if (lineVertices > 0)
        {
            // Vertex 0 always follows the part; at stage 2 both other vertices sit on the moving
            // tip, so the first segment grows from the part toward a corner.
            line.SetPosition(0, ObjectTransform.position);
            if (lineVertices == 2)
            {
                line.SetPosition(1, transform.TransformPoint(linePoints[0]));
                line.SetPosition(2, transform.TransformPoint(linePoints[0]));
            }
            else if (isTweening)
            {
                // Second segment: the tip runs from corner 1 to corner 2, but here lastPoint
                // mirrors it, so vertex 2 starts at corner 2 and ends at corner 1; with the tip a
                // quarter of the way along, lastPoint is a quarter of the way from corner 2 toward
                // corner 1.
                if (bLeft)
                {
                    // calculate last point
                    Vector3 lastPoint = linePoints[2] + (linePoints[1] - linePoints[0]);
                    line.SetPosition(1, transform.TransformPoint(linePoints[2]));
                    line.SetPosition(2, transform.TransformPoint(lastPoint));
                }
                else
                {
                    line.SetPosition(1, transform.TransformPoint(linePoints[1]));
                    line.SetPosition(2, transform.TransformPoint(linePoints[0]));
                }
            }
            else
            {
                // After the second segment the line is fixed: from the part to the corner the
                // first segment reached, then along the top edge to the other corner.
                if (bLeft)
                {
                    line.SetPosition(2, transform.TransformPoint(linePoints[1]));
                    line.SetPosition(1, transform.TransformPoint(linePoints[2]));
                }
                else
                {
                    line.SetPosition(1, transform.TransformPoint(linePoints[1]));
                    line.SetPosition(2, transform.TransformPoint(linePoints[2]));
                }
            }
        }
    }

    /// <summary>
    /// iTween update target for both line tweens; it only moves the tip, and Update turns it into
    /// world vertices.
    /// </summary>
    private void OnTweenLineUpdate( Vector3 point )
    {
        linePoints[0] = point;
    }

    /// <summary>
    /// Per-frame callback of the background grow tween; Build remakes the mesh with the new scale.
    /// </summary>
    private void OnTweenWindowScale( Vector3 newScale )
    {
        sprite.scale = newScale;
        sprite.Build();
    }

    private void OnTweenWindowScale_border(Vector3 newScale)
    {
        OuterBorderSprite.scale = newScale;
        OuterBorderSprite.Build();
    }

    /// <summary>
    /// Runs when a line tween ends. After the first segment (stage 2) it starts the second segment
    /// from corner 1 to corner 2 and moves to stage 3; after the second it starts the background
    /// and border height tweens, each a quarter of displayTime.
    /// </summary>
    private void OnTweenLineComplete()
    {
        // if I should continue tweening the line
        if (lineVertices == 2)
        {
            Vector3 finalPoint = linePoints[2];

            // if we're facing left, change the vertices
            Vector3 containerViewport = Camera.main.WorldToViewportPoint(ObjectTransform.position);
            // For a part right of centre the tip is reset to corner 1, so the mirrored point in
            // Update starts exactly at corner 2.
            if (containerViewport.x > 0.5f)
            {
                linePoints[0] = linePoints[1];
            }

            Hashtable args = iTween.Hash("name", currentTweenName, "from", linePoints[1],
            "to", finalPoint, "time", displayTime * 0.25f,
            "onupdate", "OnTweenLineUpdate", "oncomplete", "OnTweenLineComplete");

            ++lineVertices;
            iTween.ValueTo(gameObject, args);
            isTweening = true;
        }
        else
        {
            isTweening = false;

            Hashtable args = iTween.Hash("name", currentTweenName, "from", sprite.scale, 
                "to", new Vector3(backgroundOriginalScale.x, backgroundOriginalScale.y, 1.0f), 
                "time", displayTime * 0.25f, 
                "onupdate", "OnTweenWindowScale", "oncomplete", "OnTweenScaleComplete");

            // The border tween runs on the border's own object, with its update callback sent back
            // to this object.
            Hashtable args_border = iTween.Hash("name", currentTweenName, "from", OuterBorderSprite.scale,
                "to", Vector3.one,
                "time", displayTime * 0.25f,
                "onupdate", "OnTweenWindowScale_border", "onupdatetarget", gameObject, "oncomplete", "OnTweenScaleComplete");
            
            iTween.ValueTo(gameObject, args);
            iTween.ValueTo(OuterBorderSprite.gameObject, args_border);
        }
    }

    /// <summary>
    /// Reveals the items once the window is full height and applies the part's selected tier, then
    /// clears every selection mark and re-marks the item whose index matches the car's stored
    /// choice for body, glove, hidden light or skid parts; for any other part type, every item ends
    /// unselected.
    /// </summary>
    private void OnTweenScaleComplete()
    {
        ShowItems(true);
        OnSelectTierItem(partComponent.GetSelectedTierInt());

        for (int i = 0; i < tierItems.Count; i++)
        {
            tierItems[i].SelectItem(false);

            if (partComponent is GC_BodyComponent)
            {
                if (GarageManager.instance.CarHolderManager.bodyTextureIndex == i)
                {
                    tierItems[i].SelectItem(true);
                }
            }
            else if( partComponent is GC_GloveComponent )
            {
                if (GarageManager.instance.CarHolderManager.front_gloveIndex == i)
                {
                    tierItems[i].SelectItem(true);
                }
            }
            else if (partComponent is GC_HiddenLightComponent)
            {
                if (GarageManager.instance.CarHolderManager.hiddenLightIndex == i)
                {
                    tierItems[i].SelectItem(true);
                }
            }
            else if (partComponent is GC_SkidComponent)
            {
                if (GarageManager.instance.CarHolderManager.skidIndex == i)
                {
                    tierItems[i].SelectItem(true);
                }
            }
        }
    }

    /// <summary>
    /// Resets to a closed window with hidden items, cancels any running tween and builds the three
    /// line points before starting the first segment; requires ObjectTransform, which
    /// SelectComponent sets before showing.
    /// </summary>
    private void OnShow()
    {
        ShowItems(false);
        sprite.scale = new Vector3(backgroundOriginalScale.x, 0f, 1f);
        sprite.Build();
        OuterBorderSprite.scale = new Vector3(1.0f, 0f, 1.0f);
        OuterBorderSprite.Build();

        iTween.StopByName(currentTweenName);

        lineVertices = 2;
        line.SetVertexCount(3);
        linePoints.Clear();

        // Index 0 starts at the part's position in panel space, so the first segment begins at the
        // part itself.
        linePoints.Add(transform.InverseTransformPoint(ObjectTransform.position));
        linePoints.Insert(1, localUpperLeft);
        linePoints.Insert(2, new Vector3(localLowerRight.x, localUpperLeft.y, localLowerRight.z));

        line.SetPosition(0, ObjectTransform.position);
        line.SetPosition(1, transform.TransformPoint(linePoints[0]));
        line.SetPosition(2, transform.TransformPoint(linePoints[0]));

        Vector3 containerViewport = Camera.main.WorldToViewportPoint(ObjectTransform.position);
        // The first segment heads for corner 1, or for corner 2 when the part is right of centre.
        Vector3 destination = linePoints[1];

        // check if the container is to the left
        if (containerViewport.x > 0.5f)
        {
            destination = linePoints[2];
        }

        Hashtable args = iTween.Hash("name", currentTweenName, "from", linePoints[0], 
            "to", destination, "time", displayTime * 0.25f,
            "onupdate", "OnTweenLineUpdate", "oncomplete", "OnTweenLineComplete");
        iTween.ValueTo(gameObject, args);
        isTweening = true;
    }

    /// <summary>
    /// Stops the tween chain, removes all line vertices, collapses both sprites and closes the shop
    /// buttons.
    /// </summary>
    private void OnHide()
    {
        isTweening = false;
        linePoints.Clear();
        iTween.StopByName(currentTweenName);
        line.SetVertexCount(0);
        lineVertices = 0;

        sprite.scale = new Vector3(backgroundOriginalScale.x, 0f, 1f);
        sprite.Build();
        OuterBorderSprite.scale = new Vector3(1.0f, 0f, 1.0f);
        OuterBorderSprite.Build();

        GarageManager.instance.BuyButton.OpenShoppingButtons(false);
    }

    /// <summary>
    /// Highlights only the chosen item. Selection marks change only when the chosen tier is owned,
    /// and then it alone is selected; for an unowned tier the earlier selection stays.
    /// </summary>
    private void OnSelectTierItem(int selectedIndex)
    {
        bool bUnlocked = GarageManager.instance.IsCarComponentOwned(GameTools.GC_ComponentToCarComponents(partComponent), selectedIndex);
        for (int i = 0; i < tierItems.Count; i++)
        {
            if (i == selectedIndex)
            {
                tierItems[i].HighlightItem(true);

                if (bUnlocked)
                {
                    tierItems[i].SelectItem(true);
                }    
            }
            else
            {
                if (bUnlocked)
                {
                    tierItems[i].SelectItem(false);
                }

                tierItems[i].HighlightItem(false);
            }
        }
    }

    /// <summary>
    /// comp is not read; only the index is re-applied, and only while the panel is shown.
    /// </summary>
    public void OnUnlockCarComponent(CarComponents comp, int compType)
    {
        if (bDisplayed)
        {
            OnSelectTierItem(compType);
        }
    }
    
    /// <summary>
    /// Selecting the transform already shown deselects: the call recurses with nulls, which clears
    /// the part, removes the tiers and hides the panel. A new transform restarts the show animation
    /// by setting bDisplayed off and then on. The buy buttons open when the part's current tier is
    /// not owned.
    /// </summary>
    public void SelectComponent(Transform componentTransform, int componentTierCount = 0, GC_Component component = null)
    {
        partComponent = component;
        SetTiersCount(componentTierCount);

        if (partComponent != null)
        {
            // Static flag that is off while a part is selected and back on when none is.
            GC_Component.ShouldShowTags = false;
            if (!GarageManager.instance.IsCarComponentOwned(GameTools.GC_ComponentToCarComponents(partComponent),partComponent.GetSelectedTierInt() ) )
            {
                GarageManager.instance.BuyButton.LinkToCarComponent(GameTools.GC_ComponentToCarComponents(partComponent), partComponent.GetSelectedTierInt());
                GarageManager.instance.BuyButton.OpenShoppingButtons(true);
            }
            else
            {
                GarageManager.instance.BuyButton.OpenShoppingButtons(false);
            }
        }
        else
        {
            GC_Component.ShouldShowTags = true;
        }
        
        if (componentTransform != null && componentTransform == ObjectTransform)
        {
            SelectComponent(null, 0, null);
        }
        else
        {
            ObjectTransform = componentTransform;

            // if this is valid, show the object again
            if (componentTransform)
            {
                bDisplayed = false;
                bDisplayed = true;
            }
            else
            {
                bDisplayed = false;
            }
        }
    }

    /// <summary>
    /// Passes the tapped tier to the part, updates the marks, opens the buy buttons for an unowned
    /// tier or closes them for an owned one, then plays the select sound if a sound player exists.
    /// </summary>
    public void ItemTouched(int index)
    {
        if (partComponent != null)
        {
            partComponent.TierSelected(index);
        }

        lastSelectedIndex = index;
        OnSelectTierItem(index);

        // if this needs to be bought, show the try it/buy buttons
        if (!GarageManager.instance.IsCarComponentOwned(GameTools.GC_ComponentToCarComponents(partComponent), index))
        {
            GarageManager.instance.BuyButton.LinkToCarComponent(GameTools.GC_ComponentToCarComponents(partComponent), index);
            GarageManager.instance.BuyButton.OpenShoppingButtons(true);
        }
        else
        {
            GarageManager.instance.BuyButton.OpenShoppingButtons(false);
        }

        if (CommonUISoundEffects.instance != null)
        {
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.SelectComponent);
        }
    }
}
