/*
 * Handles a collectible in the scene. When an object in the allowed layers touches it, through
 * trigger or collision events depending on a flag, it dispatches on the item type. That awards
 * coins, diamonds, a random supply drop or a random bonus to the car, after which it optionally
 * destroys itself or its parent. Awards go through the scene manager and apply only to cars that
 * are not AI. Crate and bonus pickups detach their particle effect so it can finish after the item
 * is gone.
 */
using System;
using UnityEngine;

public class PickupItem : MonoBehaviour
{
	#region Fields
	public PickupItem.ItemType Type;

	[SerializeField]
	private LayerMask whoCanTrigger;

	[SerializeField][ShowIfBool("destroyUponTrigger", true)]
	private bool destroyParentInstead = false;

	[SerializeField]
	private bool destroyUponTrigger = true;

	[SerializeField][Tooltip("If true, it will use OnCollisionEnter instead of OnTriggerEnter to indicate Pickup event")]
	private bool useCollisionEvent = false;

	[SerializeField][Tooltip("Use default floating text if null")]
	private GameObject floatingTextPrefab;

	/// <summary>
	/// Rigidbody of the last toucher; CreateFloatingText uses its velocity to drift the text.
	/// </summary>
	private Rigidbody triggerer;
	#endregion

	public class CrateItem
	{
		public SupplyDropType ItemType;
		public float Amount;

		/// <summary>
		/// Example: Amount 5 with Coins gives "+5 Coin"; any other type adds no word after the
		/// amount.
		/// </summary>
		public String ToString()
		{
			String text = String.Empty;
			
			if(Amount > 0)
			{
				text = "+" + Amount;
			}
			else
			{
				text = "-" + Amount;
			}
			
			switch(ItemType)
			{
			case SupplyDropType.Coins:
				text += " Coin";
				break;
			case SupplyDropType.Diamonds:
				text += " Diamond";
				break;
			case SupplyDropType.Repair:
				text += " Repair";
				break;
			}

			return text;
		}
	}

	public enum ItemType
	{
		SingleCoin,
		SingleDiamond,
		Crate,
		BonusHealth,
		BonusDamage,
		BonusExp,
		BonusCoins
	}

	// Use this for initialization
	void Start()
	{
		Radar.AddDetectable(this);
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		// Ignored when useCollisionEvent is set, so only one of the two handlers reacts to a
		// pickup.
		if (!useCollisionEvent && GameTools.IsInLayerMask(other.gameObject, whoCanTrigger))
		{
			triggerer = other.rigidbody;
			switch (Type)
			{
			case ItemType.SingleCoin:
				TriggerSingleCoin(other.gameObject);
				break;
			case ItemType.SingleDiamond:
				TriggerSingleDiamond(other.gameObject);
				break;
			case ItemType.Crate:
				TriggerCrate(other.gameObject);
				break;
			case ItemType.BonusHealth:
			case ItemType.BonusDamage:
			case ItemType.BonusExp:
			case ItemType.BonusCoins:
				TriggerBonus(other.gameObject);
				break;
			}

			// When destroyUponTrigger is false the item stays in place and can be collected again.
			if(destroyUponTrigger)
			{
				if(!destroyParentInstead)
				{
					Destroy(this.gameObject);
				}
				else
				{
					// Removes the whole parent hierarchy instead of just this object, which
					// requires this object to have a parent.
					Destroy(this.transform.parent.gameObject);
				}

                
			}
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (useCollisionEvent && GameTools.IsInLayerMask(col.gameObject, whoCanTrigger))
		{
			triggerer = col.rigidbody;

			switch (Type)
			{
				case ItemType.SingleCoin:
					TriggerSingleCoin(col.gameObject);
					break;
				case ItemType.SingleDiamond:
					TriggerSingleDiamond(col.gameObject);
					break;
				case ItemType.Crate:
					TriggerCrate(col.gameObject);
					break;
			}

			if (destroyUponTrigger)
			{
                if (!destroyParentInstead)
				{
					Destroy(this.gameObject);
				}
				else
				{
					Destroy(this.transform.parent.gameObject);
				}

			}
		}
	}

	private void TriggerCrate(GameObject triggerer)
	{
		CarInfo info = triggerer.GetComponentInParent<CarInfo>();
		if (!info.IsAICar)
		{
			CrateItem crate = new CrateItem();
			// The supply drop type and amount are picked by chance from the scene's collectable
			// data and passed on with the pickup position.
			MetaScriptableObject.SupplyDropContainer.SupplyDrop drop = SceneManager.instance.MetaCollectablesData.SupplyDrop.GetSupplyDropBasedOnChance();
			crate.ItemType = drop.DropType;
			crate.Amount = drop.Amount;
			SceneManager.instance.OnCarPickUpSupply(info, crate, transform.position);
		}

        // Particles play for AI cars too; only the reward is skipped.
        PlayParticles();
	}

	private void TriggerBonus(GameObject triggerer)
	{
		CarInfo info = triggerer.GetComponentInParent<CarInfo>();

		PlayParticles();
		
		if(!info.IsAICar)
		{
			int amount = 0;
			switch(Type)
			{
				case ItemType.BonusHealth:
					// Random.Range with int arguments excludes the upper bound, so health is 5 to
					// 9, damage 2 to 9, experience 5 to 19 and coins 5 to 24.
					amount = UnityEngine.Random.Range(5, 10);
					SceneManager.instance.OnCarCollectHealth(info, amount, transform.position);
					break;

				case ItemType.BonusDamage:
					amount = UnityEngine.Random.Range(2, 10);
					SceneManager.instance.OnCarCollectDamageBonus(info, amount);
					break;

				case ItemType.BonusExp:
					amount = UnityEngine.Random.Range(5, 20);
					SceneManager.instance.OnCarExperienceGained(info, amount);
					break;

				case ItemType.BonusCoins:
					amount = UnityEngine.Random.Range(5, 25);
					SceneManager.instance.OnCarCollectCoin(info, amount, transform.position);
					break;

			}
            
			// The bonus pickup is reported after the type-specific award, again only for player
			// cars.
			SceneManager.instance.OnCarPickUpBonus(info, this);
			
            
		}

        
	}
	
	private void TriggerSingleCoin(GameObject triggerer)
	{
		CarInfo info = triggerer.GetComponentInParent<CarInfo>();
		if (!info.IsAICar)
		{
			DragControl controlScript = info.GetComponent<DragControl>();
            
			SceneManager.instance.OnCarCollectCoin(info, 1, transform.position);
		}
	}
	
	private void TriggerSingleDiamond(GameObject triggerer)
	{
		CarInfo info = triggerer.GetComponentInParent<CarInfo>();
		if (!info.IsAICar)
		{
			PunchControl controlScript = info.GetComponent<PunchControl>();
            
			SceneManager.instance.OnCarCollectDiamond(info, 1, transform.position) ;
		}
	}

	private void CreateFloatingText(string text)
	{
		// Falls back to the scene's default floating text prefab and caches it in the field for
		// later calls.
		if(floatingTextPrefab == null)
		{
			floatingTextPrefab = SceneManager.instance.InGamePrefabsData.UI.InGameFloatingText;
		}

		GameObject temp = Instantiate(floatingTextPrefab, transform.position, Quaternion.identity) as GameObject;
		FloatingText ftext = temp.GetComponent<FloatingText>();
        ftext.SetText(text, new Color(0, 1, 0, 1));
		// Text drifts at half the triggering rigidbody's velocity, so triggerer must have been set
		// by a pickup event first.
		ftext.SetVelocity(triggerer.velocity * 0.5f);
	}

	private void CreateRacingMessage(string text)
	{
		MessageManager.instance.ShowCustomMessage(GameTools.Color2TK2dCode(Color.green) + text, 1.5f);
	}

    private void PlayParticles()
    {
        ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();

        if (particleSystem)
        {
            //random particle position
            particleSystem.transform.rotation = Quaternion.LookRotation(
                Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.up,
                Vector3.forward);
            particleSystem.Play(true);

            //Sound
            SoundPlayer soundPlayer = particleSystem.GetComponent<SoundPlayer>();
            if (soundPlayer)
            {
                soundPlayer.Play(true);
            }

            // Unparenting lets the effect survive when the pickup is destroyed right after, and
            // the effect removes itself three seconds later.
            particleSystem.transform.parent = null;
            Destroy(particleSystem.gameObject, 3);
        }
    }
}
