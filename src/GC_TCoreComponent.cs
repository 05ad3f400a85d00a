using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages the Garage Car's TCore component.</summary>
public class GC_TCoreComponent : GC_Component
{
    #region Initializations
    /// <summary>Called on script start, after the gameObject inits.</summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>Called once per frame.</summary>
    protected override void Update()
    {
        // call parent Update function
        base.Update();
    }
    #endregion

    #region Touch Handling
    /// <summary>Gets the index of the selected tier as an int.</summary>
    public override int GetSelectedTierInt() { return GarageManager.instance.CurrentCar.TCore.Type; }

    /// <summary>Receives a touch event from the TouchablesHandler.</summary>
    /// <param name="touch">The touch object the was received.</param>
    public override void ReceiveTouch(TouchObject touch)
    {
        if (touch.Phase == "Ended")
        {
        }
    }
    #endregion

    /// <summary>
    /// The core object is shown only while the menu is shown.
    /// </summary>
    public override void MenuDisplayChanged(bool newDisplay)
    {
        base.MenuDisplayChanged(newDisplay);

        DisplayTCores(newDisplay);
    }

    /// <summary>Displays the TCore.</summary>
    /// <param name="display">Whether to display or not.</param>
    public void DisplayTCores(bool display)
    {
        // ObservedObject is replaced on every rebuild, so this always acts on the current core
        // object.
        if (ObservedObject != null)
            ObservedObject.SetActive(display);
    }

    #region Components Handling
    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public override void TierSelected(int tierIndex)
    {
        // No GetTierCount override, so the base default of five tiers applies to cores.
        base.TierSelected(tierIndex);

        // change the temporary value before applying it to the actual car
        GarageManager.instance.CurrentCar.TCore.Type = tierIndex;
        // rebuild car
        GarageManager.instance.CurrentCar.UpdateCarComponents();
    }
    #endregion
}
