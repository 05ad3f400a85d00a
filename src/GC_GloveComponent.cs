using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages the Garage Car's Glove component.</summary>
public class GC_GloveComponent : GC_Component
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
    public override int GetSelectedTierInt() { return GarageManager.instance.CurrentCar.Glove.Type; }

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
        // The count matches the glove prefab array that GarageCar indexes with Glove.Type.
        return GarageCarComponents.Instance.Gloves.Prefabs.Length;
    }

    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public override void TierSelected(int tierIndex)
    {
        base.TierSelected(tierIndex);

        // The rebuild reads Glove.Type, so it must be set before UpdateCarComponents.
        GarageManager.instance.CurrentCar.Glove.Type = tierIndex;
        // rebuild car
        GarageManager.instance.CurrentCar.UpdateCarComponents();
    }
    #endregion
}
