using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that manages the Garage Car's Body component.</summary>
public class GC_BodyComponent : GC_Component
{
    #region Prefabs
    /// <summary>Skid of the car.</summary>
    public Transform SkidPrefab;
    #endregion

    #region Initializations
    /// <summary>Gets the current attachment if any.</summary>
    public GameObject Attachment { get; private set; }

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
    public override int GetSelectedTierInt() { return GarageManager.instance.CurrentCar.Body.Texture; }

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
        // Tier count is the number of texture variations for the current body type, so it changes
        // when Body.Type changes.
        return GarageCarComponents.Instance.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].Variations.Length;
    }

    /// <summary>Choses the tier at the given index.</summary>
    /// <param name="tierIndex">Index of the chosen tier.</param>
    public override void TierSelected(int tierIndex)
    {
        base.TierSelected(tierIndex);

        // Body tiers pick a texture, not a body type; the same index also picks the attachment in
        // UpdateCarComponents.
        GarageManager.instance.CurrentCar.Body.Texture = tierIndex;
        // rebuild car
        GarageManager.instance.CurrentCar.UpdateCarComponents();
    }

    /// <summary>
    /// Replaces any existing attachment with the one at index tier; tiers beyond the array or with
    /// a null entry leave the body without one.
    /// </summary>
    public void AddTierAttachment(int tier)
    {
        // Removing first keeps at most one attachment alive even when the new tier has none.
        RemoveAttachment();

        GameObject[] possibleAttachments = GarageCarComponents.Instance.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].Attachments;

        if (possibleAttachments.Length > tier && possibleAttachments[tier] != null)
        {
            Attachment = Instantiate(possibleAttachments[tier]) as GameObject;
            // Parent before zeroing the local transform so the attachment sits exactly on the
            // body's origin.
            Attachment.transform.parent = transform;
            Attachment.transform.localPosition = Vector3.zero;
            Attachment.transform.localRotation = Quaternion.identity;
        }
    }

    public void RemoveAttachment()
    {
        // Unity's bool check also catches an attachment destroyed elsewhere.
        if (Attachment)
            Destroy(Attachment);

        Attachment = null;
    }
    #endregion
}
