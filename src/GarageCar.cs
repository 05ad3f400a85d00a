using System;
using System.Linq;
using UnityEngine;

/// <summary>A class that holds and manages the Garage Car.</summary>
public class GarageCar : MonoBehaviour
{
    #region Variables
    /// <summary>Object containing the current body component's info.</summary>
    public GC_Body Body;

    /// <summary>Object containing the current glove component's info.</summary>
    public GC_Glove Glove;

    /// <summary>Object containing the current TCore component's info.</summary>
    public GC_TCore TCore;

    /// <summary>Object containing the current skid component's info.</summary>
    public GC_Skid Skid;

    /// <summary>Object containing the current hidden light component's info.</summary>
    public GC_HiddenLight HiddenLight;

    /// <summary>Class holding and controlling all of the temporary car assets until confirmation.</summary>
    CarComponentsManager carHolderManager;
    #endregion

    #region Object Handling

    /// <summary>Called when the script starts.</summary>
    void Start()
    {
        // initialize the car holder manager from the garage manager
        carHolderManager = GarageManager.instance.CarHolderManager;

        // update the car prefabs to the current components
        UpdateCarComponents();
    }

    /// <summary>
    /// Edits in the inspector during play mode rebuild the car; in edit mode nothing happens.
    /// </summary>
    private void OnValidate()
    {
        // garage loaded and car is changing, update the garage
        if (Application.isPlaying && GarageManager.instance != null)
            UpdateCarComponents();
    }

    /// <summary>Called once per frame.</summary>
    void Update()
    {
    }
    #endregion

    #region Methods
    /// <summary>Updates the garage car's prefabs.</summary>
    public void UpdateCarComponents()
    {

        // Garage hasn't been initiated, do nothing
        if (carHolderManager == null)
            return;

        // get the garage car components
        GC_BodyComponent currentBody = GetComponentInChildren<GC_BodyComponent>();
        // Glove, hidden light and skid are used without null checks, so the car must have each of
        // them as a child; the core is optional.
        GC_GloveComponent currentGlove = GetComponentInChildren<GC_GloveComponent>();
        GC_TCoreComponent currentTCore = GetComponentInChildren<GC_TCoreComponent>();
        GC_HiddenLightComponent currentHiddenLight = GetComponentInChildren<GC_HiddenLightComponent>();
        GC_SkidComponent currentSkid = GetComponentInChildren<GC_SkidComponent>();

        // The old core's local position is saved before it is destroyed so the new core reuses it.
        Vector3 tcorePosition = Vector3.zero;
        if (currentTCore != null)
            tcorePosition = currentTCore.ObservedObject.transform.localPosition;

        // store current selection so that we don't overwrite the car temporarily
        carHolderManager.VerifyAndStoreSelection();

        // Destroy all of the current component's prefabs
        Destroy(currentGlove.ObservedObject);

        // Destroy is deferred to the end of the frame, so old and new objects briefly coexist.
        if (currentTCore != null)
            Destroy(currentTCore.ObservedObject);

        Destroy(currentHiddenLight.ObservedObject);

        // set new glove
        // Glove.Type must be a valid index in the glove prefab array or this throws.
        GameObject gloveObject = GarageManager.instance.GarageCarAsset.Gloves.Prefabs[Glove.Type];
        GameObject newGloveObject = Instantiate(gloveObject) as GameObject;
        newGloveObject.transform.parent = currentGlove.transform;
        newGloveObject.transform.position = currentGlove.transform.position;
        newGloveObject.transform.rotation = currentGlove.transform.rotation;
        newGloveObject.transform.localScale = currentGlove.transform.localScale;
        currentGlove.ObservedObject = newGloveObject;

        // set new texture
        Renderer currentBodyRenderer = currentBody.ObservedObject.GetComponentInChildren<Renderer>();
        // A new material instance per rebuild, so changes never touch the shared asset.
        Material textureMaterial =
            new Material(
                GarageManager.instance.GarageCarAsset.Bodies.Types[Body.Type].Variations[Body.Texture]);

        currentBody.AddTierAttachment(Body.Texture);

        // Renderer.materials returns a copy, so the changed array is assigned back. The material
        // replaced is this renderer's own instance (its first read's or the last rebuild's), so it
        // is destroyed.
        Material[] materials = currentBodyRenderer.materials;
        if (materials.Length > 1)
        {
            Destroy(materials[1]);
            materials[1] = textureMaterial;
            currentBodyRenderer.materials = materials;
        }
        else
        {
            Destroy(currentBodyRenderer.material);
            currentBodyRenderer.material = textureMaterial;
        }

        // set up new TCore
        if (currentTCore != null)
        {
            GameObject tcoreObject = GarageManager.instance.GarageCarAsset.TCores.Prefabs[TCore.Type];
            GameObject newTcoreObject = Instantiate(tcoreObject) as GameObject;
            newTcoreObject.transform.parent = currentTCore.transform;
            newTcoreObject.transform.localPosition = tcorePosition;
            newTcoreObject.transform.rotation = currentTCore.transform.rotation;
            newTcoreObject.transform.localScale = currentTCore.transform.localScale;
            currentTCore.ObservedObject = newTcoreObject;
        }

        // set new HiddenLight
        GameObject hiddenLightObject = GarageManager.instance.GarageCarAsset.HiddenLights.Prefabs[HiddenLight.Type];
        GameObject newhlObject = Instantiate(hiddenLightObject) as GameObject;
        newhlObject.transform.parent = currentHiddenLight.transform;
        newhlObject.transform.position = currentHiddenLight.transform.position;
        newhlObject.transform.rotation = currentHiddenLight.transform.rotation;
        newhlObject.transform.localScale = currentHiddenLight.transform.localScale;
        currentHiddenLight.ObservedObject = newhlObject;

        // set up new skids
        for (int i = 0; i < currentSkid.Skids.Length; i++)
        {
            // Old skids are destroyed and cleared per slot so each slot holds exactly one skid
            // object.
            if (currentSkid.Skids[i].SkidObject != null)
            {
                Destroy(currentSkid.Skids[i].SkidObject);
                currentSkid.Skids[i].SkidObject = null;
            }

            GameObject skidObject = GarageManager.instance.GarageCarAsset.Skids.Prefabs[Skid.Type];
            GameObject newSkidObject = Instantiate(skidObject, currentSkid.transform.position, Quaternion.identity) as GameObject;

            // bound the skids to the car transform
            Vector3 originalScale = newSkidObject.transform.localScale;
            // Width is scaled by the particle multiplier when it exists; otherwise the x scale is,
            // e.g. 1 × 1.5 gives 1.5.
            ParticlesMultiplier particlesMultiplier = newSkidObject.GetComponent<ParticlesMultiplier>();
            if (particlesMultiplier != null)
            {
                particlesMultiplier.MultiplySize = true;
                particlesMultiplier.SizeFactor = currentSkid.Skids[i].WidthMultiplier;
            }
            else
            {
                newSkidObject.transform.localScale = new Vector3(originalScale.x * currentSkid.Skids[i].WidthMultiplier, originalScale.y, originalScale.z);
            }
            // Parenting comes after scaling, so the local scale set above stays as set relative to
            // the new parent.
            newSkidObject.transform.parent = currentSkid.transform;
            newSkidObject.transform.rotation = currentSkid.transform.rotation;
            newSkidObject.transform.localPosition = new Vector3(currentSkid.Skids[i].LocalX, 0, currentSkid.Skids[i].LocalZ);
            currentSkid.Skids[i].SkidObject = newSkidObject;
        }

        // Keeps the component's own Type equal to the car data after a rebuild.
        currentSkid.Type = Skid.Type;
    }
    #endregion
}

/// <summary>A class containing info about the body component.</summary>
[System.Serializable]
public class GC_Body
{
    /// <summary>Position in the body array.</summary>
    public int Type = 0;

    /// <summary>The body's current texture.</summary>
    public int Texture = 0;
}

/// <summary>A class containing info about the glove component.</summary>
[System.Serializable]
public class GC_Glove
{
    /// <summary>Position in the pair array.</summary>
    public int Type = 0;
}

/// <summary>A class containing info about the skid component.</summary>
[System.Serializable]
public class GC_Skid
{
    /// <summary>Position in the skid array.</summary>
    public int Type = 0;
}

/// <summary>A class containing info about the hidden light component.</summary>
[System.Serializable]
public class GC_HiddenLight
{
    /// <summary>Position in the hidden light array.</summary>
    public int Type = 0;
}

/// <summary>A class containing info about the local identity of a TCore.</summary>
[System.Serializable]
public class GC_TCore
{
    /// <summary>Position in the TCore array.</summary>
    public int Type = 0;
}
