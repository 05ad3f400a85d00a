using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages the Garage Car's Hidden Lights component.</summary>
public class GC_HiddenLightComponent : GC_Component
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
    public override int GetSelectedTierInt() { return GarageManager.instance.CurrentCar.HiddenLight.Type; }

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
        // The count matches the hidden light prefab array, so any tier chosen here indexes it in
        // range.
        return GarageCarComponents.Instance.HiddenLights.Prefabs.Length;
    }

    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public override void TierSelected(int tierIndex)
    {
        // The base call does nothing today; keep it for subclasses sharing the hook.
        base.TierSelected(tierIndex);

        // change the temporary value before applying it to the actual car
        GarageManager.instance.CurrentCar.HiddenLight.Type = tierIndex;
        // rebuild car
        GarageManager.instance.CurrentCar.UpdateCarComponents();
    }
    #endregion
}
