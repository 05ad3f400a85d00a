/*
 * Runs a proximity mine. A car whose collider is in the affected layers arms it. After that, a
 * countdown flickers the lens flare, optionally lights a glow material and plays a sound. When the
 * countdown reaches zero, it reports to the scene manager and detonates the explosive component
 * with that car as triggerer.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ExplosiveScript))]
public class Mine : MonoBehaviour
{
	#region Fields
	[Range(0, 10)]
	[SerializeField]
	private float detonationTime = 1f;

	[SerializeField]
	private LayerMask affectedLayers;

	[SerializeField]
	private bool useFlareLight = true;

	[SerializeField]
	private bool useMaterialGlow = false;

	[SerializeField][ShowIfBool("useMaterialGlow", true)]
	private Renderer materialRenderer;

	private ExplosiveScript explosiveComp;
	private CarInfo triggerer;
	private bool isTriggered = false;
	private float detonationTimeLeft;
	private LensFlare flare;
	private Material instanceMaterial;
	private SoundPlayer soundPlayer;
	#endregion
	#region Monobehaviour Event Methods
	// Use this for initialization
	void Start()
	{
		Radar.AddDetectable(this);
		explosiveComp = GetComponent<ExplosiveScript>();

		if (useFlareLight)
		{
			flare = GetComponentInChildren<LensFlare>();
		}

		//instancing materials
		if (useMaterialGlow && materialRenderer)
		{
			// Reading Renderer.material gives this renderer its own material instance, so setting
			// _Glowing does not change other objects sharing the material.
			instanceMaterial = materialRenderer.material;
			instanceMaterial.SetInt("_Glowing", 0);
		}
		else
		{
			// Disables glow when no renderer was assigned, so TriggerMine skips it.
			useMaterialGlow = false;
		}

		detonationTimeLeft = detonationTime;

		soundPlayer = GetComponent<SoundPlayer>();
	}

	// Update is called once per frame
	void Update()
	{
		if (isTriggered)
		{
			detonationTimeLeft -= Time.deltaTime;

			if (useFlareLight)
			{
				// The sine argument is minus the elapsed time times 50, so the flare pulses
				// roughly every 0.13 seconds and stays dark for half of each cycle after clamping.
				flare.brightness = Mathf.Clamp(Mathf.Sin((detonationTimeLeft - detonationTime) * 50f), 0, 1);
			}
			if (detonationTimeLeft <= 0f)
			{
				SceneManager.instance.OnDetonateMine(triggerer, this);
				explosiveComp.Detonate(triggerer);
			}
		}
		else
		{
			if (useFlareLight)
			{
				flare.brightness = 0;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!isTriggered && GameTools.IsInLayerMask(other.gameObject, affectedLayers))
        {
            // The car's rigidbody is looked for first on the collider's object and its children,
            // then on its parents; only a CarInfo beside that rigidbody arms the mine.
            Rigidbody rb = other.GetComponentInChildren<Rigidbody>();
            if (rb != null)
            {
                CarInfo info = rb.GetComponent<CarInfo>();
                if (info != null)
                {
                    TriggerMine(info);
                }
            }
            else
            {
                rb = other.GetComponentInParent<Rigidbody>();
                if (rb != null)
                {
                    CarInfo info = rb.GetComponent<CarInfo>();
                    if (info != null)
                    {
                        TriggerMine(info);
                    }
                }
            }
		
		}
	}
	#endregion
 
	#region Class Methods
	private void TriggerMine(CarInfo triggeringCar)
	{
		triggerer = triggeringCar;
		isTriggered = true;
		
		if(useMaterialGlow)
		{
			instanceMaterial.SetInt("_Glowing", 1);
		}

		//Sound
		if (soundPlayer != null)
		{
			soundPlayer.Play(true);
		}
	}
	#endregion
}
