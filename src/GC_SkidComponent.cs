using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages the Garage Car's Skid component.</summary>
public class GC_SkidComponent : GC_Component
{
    #region Static
    /// <summary>Class represents a custom Skid transform information.</summary>
    [System.Serializable]
    public class SkidInfo
    {
        /// <summary>Position in the local coord of the skid on the x axis.</summary>
        public float LocalX;
        /// <summary>Position in the local coord of the skid on the z axis.</summary>
        public float LocalZ;

        /// <summary>Width multiplier of the skid.</summary>
        [Range(0.1f, 3f)]
        public float WidthMultiplier = 1.0f;

        /// <summary>Gets or sets the skid object.</summary>
        [HideInInspector]
        public GameObject SkidObject;
    }
    #endregion

    #region Variables
    /// <summary>Type of skid.</summary>
    public int Type;

    /// <summary>Array of skids info.</summary>
    [SerializeField]
    public SkidInfo[] Skids;
    #endregion

    #region Object Handling
    /// <summary>Called on script start, after the gameObject inits.</summary>
    protected override void Start() { base.Start(); }

    /// <summary>Called once per frame.</summary>
    protected override void Update() { base.Update(); }
    #endregion

    #region Touch Handling
    /// <summary>Gets the index of the selected tier as an int.</summary>
    public override int GetSelectedTierInt() { return GarageManager.instance.CurrentCar.Skid.Type; }

    /// <summary>Receives a touch event from the TouchablesHandler.</summary>
    /// <param name="touch">The touch object the was received.</param>
    public override void ReceiveTouch(TouchObject touch)
    {
        if (touch.Phase == "Ended")
        {
        }
    }
    #endregion

    #region Components Handling
    /// <summary>Gets the number of possible tiers in the component.</summary>
    /// <returns>The number of tiers.</returns>
    public override int GetTierCount()
    {
        // Every skid slot uses the same prefab, so the tier count is the skid prefab count, not
        // the slot count.
        return GarageCarComponents.Instance.Skids.Prefabs.Length;
    }

    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public override void TierSelected(int tierIndex)
    {
        base.TierSelected(tierIndex);

        // The local Type is also set by GarageCar after a rebuild, so the two stay in step.
        this.Type = tierIndex;
        GarageManager.instance.CurrentCar.Skid.Type = this.Type;
        // rebuild car after an instant opening/closing of the customizing menu
        GarageManager.instance.CurrentCar.UpdateCarComponents();
    }
    #endregion

    /// <summary>
    /// Skid objects show only while the menu is shown.
    /// </summary>
    public override void MenuDisplayChanged(bool newDisplay)
    {
        base.MenuDisplayChanged(newDisplay);

        DisplaySkid(newDisplay);
    }

    /// <summary>Displays the skids.</summary>
    /// <param name="display">Whether to display or not.</param>
    public void DisplaySkid(bool display)
    {
        // Display all skid objects
        for (int i = 0; i < Skids.Length; i++)
            if (Skids[i].SkidObject != null)
                Skids[i].SkidObject.SetActive(display);
    }

    /// <summary>Called by Unity at drawing-time in the editor to deal with visuals.</summary>
    private void OnDrawGizmosSelected()
    {
        // set the drawing color
        Gizmos.color = Color.blue;

        // Editor-only markers for each skid slot at local height zero, drawn only while selected.
        for (int i = 0; i < Skids.Length; i++)
        {
            // Calculating the world position of the skids
            Vector3 position = transform.TransformPoint(new Vector3(Skids[i].LocalX, 0, Skids[i].LocalZ));

            Gizmos.DrawWireSphere(position, 0.1f);
        }
    }
}
