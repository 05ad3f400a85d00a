/*
 * Keeps the player's chosen car parts as indices saved in EncryptedPlayerPrefs under "GCC_" keys
 * and rebuilds the garage car from them. Start loads the indices and starts FirstValidate, which
 * builds the car once; until then VerifyAndStoreSelection does nothing. VerifyAndStoreSelection
 * copies only owned parts from the current car into the fields and saves them.
 * ValidateCarComponents pushes the fields back onto the car, replacing the body object when its
 * type differs.
 */
using UnityEngine;
using System.Collections;

public class CarComponentsManager : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem particleReset;

	[HideInInspector]
	public int bodyType;
	[HideInInspector]
	public int bodyTextureIndex;

	[HideInInspector]
	public int[] wheelTextureIndex;
	[HideInInspector]
	public int front_gloveIndex;
	[HideInInspector]
	public int tCoreIndex;
	[HideInInspector]
	public int hiddenLightIndex;
	[HideInInspector]
	public int skidIndex;

	private bool wheelIsInitialized;

	private GarageCar car;

	/// <summary>
	/// Set after the first build, so the loaded indices aren't overwritten before the car has been
	/// built from them.
	/// </summary>
	private bool firstValidation;

	// Use this for initialization
	void Start ()
	{
		car = GarageManager.instance.CurrentCar;

		if (particleReset)
		{
			particleReset.Stop();
		}

		LoadFromPersistent();
		
		StartCoroutine(FirstValidate());
	}

	/// <summary>
	/// Waits at most one frame for GarageManager to have a car. It then builds with firstValidate
	/// true, which spawns a fresh body regardless of type.
	/// </summary>
	private IEnumerator FirstValidate()
	{
		if (GarageManager.instance.CurrentCar == null)
		{
			yield return null;
		}
		ValidateCarComponents(true);
		firstValidation = true;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	void SaveToPersistent()
	{
		EncryptedPlayerPrefs.SetInt("GCC_body",bodyType);
		EncryptedPlayerPrefs.SetInt("GCC_texture", bodyTextureIndex);
		EncryptedPlayerPrefs.SetInt("GCC_glove", front_gloveIndex);
		EncryptedPlayerPrefs.SetInt("GCC_tcore", tCoreIndex);
		EncryptedPlayerPrefs.SetInt("GCC_skid", skidIndex);
		EncryptedPlayerPrefs.SetInt("GCC_hiddenlight", hiddenLightIndex);
		for(int i = 0; i < wheelTextureIndex.Length; i++)
		{
			EncryptedPlayerPrefs.SetInt("GCC_wheel" + i.ToString(),wheelTextureIndex[i]);
		}
	}
	/// <summary>
	/// Missing keys read as 0, so a new player gets index 0 for every part. The wheel array always
	/// has eight entries.
	/// </summary>
	void LoadFromPersistent()
	{
		bodyType = EncryptedPlayerPrefs.GetInt("GCC_body",0);
		bodyTextureIndex = EncryptedPlayerPrefs.GetInt("GCC_texture",0);
		front_gloveIndex = EncryptedPlayerPrefs.GetInt("GCC_glove",0);
		tCoreIndex = EncryptedPlayerPrefs.GetInt("GCC_tcore",0);
		skidIndex = EncryptedPlayerPrefs.GetInt("GCC_skid",0);
		hiddenLightIndex = EncryptedPlayerPrefs.GetInt("GCC_hiddenlight",0);

		wheelTextureIndex = new int[8];
		for(int i = 0; i < 8; i++)
		{
			wheelTextureIndex[i] = EncryptedPlayerPrefs.GetInt("GCC_wheel" + i.ToString(),0);
		}

	}

	public void VerifyAndStoreSelection()
	{
		if (!firstValidation)
		{
			return;
		}

		// Example: if the car shows body 3 but IsCarComponentOwned says it is not owned, bodyType
		// keeps its stored value, say 1, and 1 is what gets saved.
		car = GarageManager.instance.CurrentCar;

		if (GarageManager.instance.IsCarComponentOwned(CarComponents.Carbody, car.Body.Type))
		{
			bodyType = car.Body.Type;	
		}

		if (GarageManager.instance.IsCarComponentOwned(CarComponents.CarTexture, car.Body.Texture))
		{
			bodyTextureIndex = car.Body.Texture;
		}

		if(GarageManager.instance.IsCarComponentOwned(CarComponents.Glove, car.Glove.Type))
		{
			front_gloveIndex = car.Glove.Type;
		}
		
		if(GarageManager.instance.IsCarComponentOwned(CarComponents.HiddenLight, car.HiddenLight.Type))
		{
			hiddenLightIndex = car.HiddenLight.Type;
		}

		
		if(GarageManager.instance.IsCarComponentOwned(CarComponents.Skid, car.Skid.Type))
		{
			skidIndex = car.Skid.Type;
		}
		
		if(GarageManager.instance.IsCarComponentOwned(CarComponents.TCore, car.TCore.Type))
		{
			tCoreIndex = car.TCore.Type;
		}

		SaveToPersistent();
	}

	public void ValidateCarComponents(bool firstValidate = false)
	{
		bool bodyIsNew = false;
		car = GarageManager.instance.CurrentCar;

		if (car.Body.Type != bodyType || firstValidate)
		{
			// bodyType must be a valid index into the asset's body Types. The new body sits at
			// this object's local origin and becomes GarageManager's current car, so car is read
			// again.
			GameObject body = Instantiate(GarageManager.instance.GarageCarAsset.Bodies.Types[bodyType].Prefab) as GameObject;
			body.transform.parent = transform;
			body.transform.localPosition = Vector3.zero;
			body.transform.localRotation = Quaternion.identity;
			GarageManager.instance.SetNewCar(body.GetComponent<GarageCar>(), true);
			car = GarageManager.instance.CurrentCar;
			bodyIsNew = true;
		}

		car.Body.Texture = bodyTextureIndex;
		car.Glove.Type = front_gloveIndex;
		car.TCore.Type = tCoreIndex;
		car.HiddenLight.Type = hiddenLightIndex;
		car.Skid.Type = skidIndex;

		// A reused body refreshes its parts in place; a newly spawned one plays the reset
		// particles instead.
		if (!bodyIsNew)
		{
			car.UpdateCarComponents();
		}
		else
		{
			if (particleReset)
			{
			particleReset.Play();
			}	
		}
	}
}
