using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The engine sounds of the five bodies (SoundData's rev data).
		static readonly SoundData.Catagory_Cars.CatagoryEnum[] Engines =
		{
			SoundData.Catagory_Cars.CatagoryEnum.F10Idle, SoundData.Catagory_Cars.CatagoryEnum.BeastIdle,
			SoundData.Catagory_Cars.CatagoryEnum.Na3mIdle, SoundData.Catagory_Cars.CatagoryEnum.WheelieIdle,
			SoundData.Catagory_Cars.CatagoryEnum.MirageIdle
		};

		// The prefab table of the race's data assets (InGameCarData, AIProfilesData, InGamePrefabs)
		// and of the road: the player's and the AI's car bodies, the gloves, the pickups, mine and
		// speed pad, the effects and the HUD icons. Made once a world, as assets outlive scenes;
		// prefabs the code only instantiates as art stay blank placeholders.
		static void RacePrefabs()
		{
			if (EngineHost.FindAsset("Car0", typeof(GameObject)) != null)
				return;
			for (int body = 0; body < Engines.Length; body++)
			{
				RaceCar("Car" + body, body, false);
				RaceCar("AICar" + body, body, true);
			}
			for (int tier = 0; tier < 4; tier++)
				Glove(tier);

			Pickup("Coin", PickupItem.ItemType.SingleCoin);
			Pickup("Diamond", PickupItem.ItemType.SingleDiamond);
			Pickup("BonusCoins", PickupItem.ItemType.BonusCoins);
			Pickup("BonusExp", PickupItem.ItemType.BonusExp);
			Pickup("BonusHealth", PickupItem.ItemType.BonusHealth);
			Mine();
			GameObject pad = EngineHost.CreatePrefab("SpeedPad");
			pad.AddComponent<SpeedPad>();
			pad.AddComponent<BoxCollider>().isTrigger = true;
			Sound(pad, SoundData.Catagory_Sound.CatagoryEnum.Drag).DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.Boost;

			foreach (string effect in new[] { "CarFlame", "DefaultExplosion", "DirtExplosion", "BarrelExplosion" })
				EngineHost.CreatePrefab(effect).AddComponent<ParticleSystem>();
			EngineHost.CreatePrefab("BoostTrail").AddComponent<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>();
			GameObject indicator = EngineHost.CreatePrefab("CarsIndicator");
			GameObject arrow = Obj("Arrow", indicator);
			arrow.AddComponent<tk2dSprite>();
			arrow.AddComponent<Renderer>();
			Obj("Explosion", EngineHost.CreatePrefab("MiniMapCar")).AddComponent<ParticleSystem>();
			GameObject icon = EngineHost.CreatePrefab("BonusIcon");
			icon.AddComponent<tk2dSprite>();
			Add<tk2dTextMesh>("Amount", icon);
		}

		// A car: the root carries the rigidbody (with gravity; it rests on the ground, see
		// Landing) and the drive, drag, punch and AI scripts; the body (its model has the renderer
		// and the solid collider), hidden light, four wheels and the glove cannon are parts under
		// it. The AI's scripts come before the drive (CustomMobileController), so the drive moves
		// the car by the throttle the AI has just set, before the drag's next decay.
		static void RaceCar(string name, int body, bool ai)
		{
			GameObject car = EngineHost.CreatePrefab(name);
			car.AddComponent<Rigidbody>();
			car.AddComponent<Landing>();
			car.AddComponent<CarController>();
			car.AddComponent<CarSelfRighting>();
			car.AddComponent<CarComponentsConstructor>();
			car.AddComponent<DragControl>();
			if (ai)
			{
				car.AddComponent<Radar>().detectableLayers = 1 << CarLayer | 1 << PickupLayer;
				car.AddComponent<AIControl>();
			}
			car.AddComponent<PunchControl>();
			car.AddComponent<CustomMobileController>();
			CarInfo info = car.AddComponent<CarInfo>();
			info.IsAICar = ai;
			Set(info, "_customPoint", new Vector3(0, 1, 0));

			C_BodyComponent bodyPart = Add<C_BodyComponent>("Body", car);
			bodyPart.Observed = Obj("BodyModel", bodyPart.gameObject);
			bodyPart.Observed.AddComponent<Renderer>();
			bodyPart.Observed.AddComponent<BoxCollider>();
			bodyPart.Observed.transform.localScale = new Vector3(2, 1, 4);
			Sound(bodyPart.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Cars).CarsCatagory = Engines[body];

			C_HiddenLightComponent light = Add<C_HiddenLightComponent>("HiddenLight", car);
			light.Observed = Obj("HiddenLightModel", light.gameObject);
			Transform skidSmoke = EngineHost.CreatePrefab(name + "SkidSmoke").transform;
			foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" })
			{
				C_WheelComponent part = Add<C_WheelComponent>(wheel, car);
				Obj(wheel + "Model", part.gameObject);
				part.gameObject.AddComponent<Wheel>().skidSmokePrefab = skidSmoke;
			}

			Cannon cannon = Add<Cannon>("Cannon", car);
			cannon.transform.localPosition = new Vector3(0, 1, 0);
			GameObject handle = Obj("Base", cannon.gameObject);
			Set(cannon, "cannonHandle", handle);
			Set(cannon, "cannonBody", Obj("Cannon", handle));
			cannon.Radar.AllowedLayers = 1 << CarLayer;

			foreach (Transform part in car.GetComponentsInChildren<Transform>(true))
				part.gameObject.layer = CarLayer;
		}

		// A glove of a tier: what the cannon arms and launches.
		static void Glove(int tier)
		{
			GameObject glove = EngineHost.CreatePrefab("InGameGlove" + tier);
			glove.AddComponent<NitroGlove>();
			glove.AddComponent<Rigidbody>();
			glove.AddComponent<SphereCollider>().isTrigger = true;
			Sound(glove, SoundData.Catagory_Sound.CatagoryEnum.Derby).DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.LaunchingPunch;
		}

		// A road pickup that cars trigger, with the burst (and its sound) it leaves behind.
		static void Pickup(string name, PickupItem.ItemType type)
		{
			GameObject item = EngineHost.CreatePrefab(name);
			item.layer = PickupLayer;
			PickupItem pickup = item.AddComponent<PickupItem>();
			pickup.Type = type;
			Set(pickup, "whoCanTrigger", (LayerMask)(1 << CarLayer));
			item.AddComponent<SphereCollider>().isTrigger = true;
			GameObject burst = Obj(name + "Burst", item);
			burst.AddComponent<ParticleSystem>();
			Sound(burst, SoundData.Catagory_Sound.CatagoryEnum.Drag).DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.Boost;
		}

		// A mine: it arms on a car's contact and, a second later, damages the cars within 5 units.
		static void Mine()
		{
			GameObject mine = EngineHost.CreatePrefab("Mine");
			mine.layer = PickupLayer;
			ExplosiveScript explosive = mine.AddComponent<ExplosiveScript>();
			Set(explosive, "explosiveType", ExplosiveScript.ExplosiveType.Mine);
			Set(explosive, "affectedLayer", (LayerMask)(1 << CarLayer));
			Mine trigger = mine.AddComponent<Mine>();
			Set(trigger, "affectedLayers", (LayerMask)(1 << CarLayer));
			mine.AddComponent<SphereCollider>().isTrigger = true;
			Obj("Flare", mine).AddComponent<LensFlare>();
			Sound(mine, SoundData.Catagory_Sound.CatagoryEnum.Derby).DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.MineTicking;
		}
	}
}
