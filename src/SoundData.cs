/*
 * Holds the game's audio clip assignments as one ScriptableObject asset, grouped into nested
 * serializable category classes that mirror nested enums, and turns a player's chosen category
 * path into a clip. Callers reach the asset through the static instance property, which loads it
 * from Resources on first use and caches it. GetAudioClipFromSoundPlayer walks three levels of
 * switches (root, sound group, entry) over the SoundPlayer's enum fields.
 * GetMusicAudioClipsFromSoundData returns a track list for a MusicPlayer, and GetRevData returns a
 * car's clip-and-pitch record. An enum combination that no case matches yields null, so callers
 * must accept a missing clip.
 */
using System;
using UnityEngine;

public class SoundData : ScriptableObject
{
	#region Definitions	
	/// <summary>
	/// Top-level split read by the outer switches: Sound leads into the Catagory_Sound groups and
	/// Music into the Catagory_Music tracks. SoundPlayer.RootCatagory stores one of these values.
	/// </summary>
	public enum CatagoryEnum
	{
		Sound,
		Music
	}
	
	/// <summary>
	/// Each value of the group enum below names one field of this class, except 'none', which has
	/// no field. SoundPlayer.OnValidate writes 'none' when a player is on the Music root, so such a
	/// player falls through every sound switch to null.
	/// </summary>
	[Serializable]
	public class Catagory_Sound
	{
		public enum CatagoryEnum
		{
			EssentialSFX,
			Garage,
			Drag,
			Derby,
			Cars,
			none
		}
		
		// define each catagories variables	 
		public Catagory_EssentialSFX EssentialSFX;
		public Catagory_Garage Garage;
		public Catagory_Drag Drag;
		public Catagory_Derby Derby;
		public Catagory_Cars Cars;
	}
	
	[Serializable]
	public class Catagory_Music
	{
		public enum CatagoryEnum
		{
			MainMenuMusic = 0,
			DragraceTheme = 1,
			BattleArenaTheme = 2,
			OceanAmbience = 3,
			none = 4
		}

		public AudioClip MainMenuMusic;
		/// <summary>
		/// DragraceTheme and BattleArenaTheme are arrays because GetMusicAudioClipsFromSoundData
		/// hands them to a MusicPlayer as a playlist; the single-clip entries are wrapped in
		/// one-element arrays there.
		/// </summary>
		public AudioClip[] DragraceTheme;
		public AudioClip[] BattleArenaTheme;
		public AudioClip OceanAmbience;		
	}
		
	[Serializable]
	public class Catagory_EssentialSFX
	{
		public enum CatagoryEnum
		{
			CashEarned,
			CashSpent,
			PremiumCurrencyEarned,
			PremiumCurrencySpent,
			LevelUp,
			GenericNotification,
			SingleTap,
			none
		}
		
		public AudioClip CashEarned;		
		public AudioClip CashSpent;		
		public AudioClip PremiumCurrencyEarned;
		public AudioClip PremiumCurrencySpent;
		public AudioClip LevelUp;
		public AudioClip GenericNotification;
		public AudioClip SingleTap;	
	}
	
	[Serializable]
	public class Catagory_Garage
	{
		/// <summary>
		/// Entries are matched by name in the Garage switch, so the different order of the fields
		/// below does not affect the lookup.
		/// </summary>
		public enum CatagoryEnum
		{
			CameraTransitionIn,
			CameraTransitionOut,
			InstallingNewPart,
			SelectingCarComponent,
			DailyGiftReceive,
			DailyGiftOpen,
			FlippingPaper,
			GarageDoorOpen,
			AchievementNotification,
			none
		}
		
		public AudioClip CameraTransitionIn;
		public AudioClip CameraTransitionOut;
		public AudioClip InstallingNewPart;
		public AudioClip SelectingCarComponent;		
		public AudioClip FlippingPaper;				
		public AudioClip DailyGiftReceive;						
		public AudioClip DailyGiftOpen;
		public AudioClip GarageDoorOpen;
		public AudioClip AchievementNotification;
	}
	
	[Serializable]
	public class Catagory_Drag
	{
		public enum CatagoryEnum
		{
			TiresScreetching,
			Boost,
			DragReadySteadyTick,
			DragGo,
			JetFlying,
			WallDestroy,
			AxeSwingHit,
			RaceFirstPlace,
			none
		}
		
		public AudioClip TiresScreetching;	
		/// <summary>
		/// Range limits the inspector slider to 0..1; the clip lookup returns only the clip above,
		/// not this volume.
		/// </summary>
		[Range(0,1)]
		public float TiresScreetchingVolume = 0.2f;			
		/// <summary>
		/// Reached through the enum value Boost, since no entry shares this field's name; the Drag
		/// switch maps Boost to this field.
		/// </summary>
		public AudioClip PickUpBoost;
		public AudioClip DragReadySteadyTick;
		public AudioClip DragGo;		
		public AudioClip JetFlying;		
		public AudioClip WallDestroy;		
		public AudioClip AxeSwingHit;				
		public AudioClip RaceFirstPlace;						
	}
	
	[Serializable]
	public class Catagory_Derby
	{
		public enum CatagoryEnum
		{
			Explosion,
			LaunchingPunch,
			PunchImpact,
			MineTicking,
			CrateSmash,
			MetalStamp,
			MetalStamp2,
			ScoreboardWindowDisplay,
			NumbersCountingLoop,
			WaterSplash,
			GolemWake,
			GolemJump,
			GolemImpact,
			UrnBreak,
			Loopingfire,
			CupcakeWake,
			CupcakeAttack,
			CupcakeExplode,
			GloveReload,
			none
		}
		
		/// <summary>
		/// Explosion and PunchImpact hold variants. The lookup picks one at random on each call and
		/// returns null when the array is empty.
		/// </summary>
		public AudioClip[] Explosion;
		public AudioClip LaunchingPunch;
		public AudioClip[] PunchImpact;			
		public AudioClip MineTicking;
		public AudioClip CrateSmash;
		public AudioClip MetalStamp;
		public AudioClip MetalStamp2;		
		public AudioClip ScoreboardWindowDisplay;		
		public AudioClip NumbersCountingLoop;
		public AudioClip WaterSplash;	
		public AudioClip GolemWake;	
		public AudioClip GolemJump;							
		public AudioClip GolemImpact;							
		public AudioClip UrnBreak;							
		public AudioClip Loopingfire;							
		public AudioClip CupcakeWake;							
		public AudioClip CupcakeAttack;							
		public AudioClip CupcakeExplode;							
		public AudioClip GloveReload;							
	}
	
	[Serializable]
	public class Catagory_Cars
	{
		public enum CatagoryEnum
		{
			F10Idle,
			BeastIdle,
			Na3mIdle,
			WheelieIdle,
			MirageIdle,
			BeetleIdle,
			JeepIdle,
			none
		}
		
		/// <summary>
		/// Bundles a car's clip with two pitch bounds that default to 0.75 and 2.25. Range keeps
		/// both between 0 and 3 in the inspector, which lies inside the -3..3 that
		/// SoundPlayer.Pitch clamps to. GetRevData returns the whole record.
		/// </summary>
		[Serializable]
		public class RevSoundData
		{
			public AudioClip Clip;
			[Range(0,3)]
			public float MinSpeedPitch = 0.75f;
			[Range(0,3)]
			public float MaxSpeedPitch = 2.25f;
		}	
		
		/// <summary>
		/// One curve shared by every car entry, unlike the per-car RevSoundData records below it.
		/// </summary>
		public AnimationCurve RevvingCurve;		
		public RevSoundData F10Rev;
		public RevSoundData BeastRev;
		public RevSoundData Na3mRev;
		public RevSoundData WheelieRev;
		public RevSoundData MirageRev;
		public RevSoundData BeetleRev;
		public RevSoundData JeepRev;
	};
	#endregion
	
	#region Instance and initialization
	/// <summary>
	/// Cache behind instance; it stays null until the first read.
	/// </summary>
	static SoundData resourceInstance;
	
	public static SoundData instance
	{
		get
		{
			// Unity's overloaded == also reports a destroyed or unloaded asset as null, so in that
			// case the asset is loaded again. If the path is missing or holds another type, 'as'
			// leaves null and the next read tries again.
			if (resourceInstance == null)
			{
				resourceInstance = Resources.Load("CustomAssets/SoundData") as SoundData;
			}
			return resourceInstance;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Root containers that every lookup below starts from, filled in through the asset's
	/// inspector.
	/// </summary>
	public Catagory_Sound Sound;
	public Catagory_Music Music;
	
	/// <summary>
	/// Resolves a clip by reading RootCatagory, then SoundCatagory, then the one group field those
	/// select; the other group fields are ignored. Example: RootCatagory Sound, SoundCatagory Drag
	/// and DragCatagory Boost return Sound.Drag.PickUpBoost, whatever CarsCatagory holds.
	/// </summary>
	public AudioClip GetAudioClipFromSoundPlayer(SoundPlayer player)
	{
		switch (player.RootCatagory)
		{
			case CatagoryEnum.Sound:
			{
				switch (player.SoundCatagory)
				{
					case Catagory_Sound.CatagoryEnum.Cars:
					{
						// Car entries return only the clip of the rev record; GetRevData gives the
						// full record with its pitch bounds.
						switch (player.CarsCatagory)
						{
							case Catagory_Cars.CatagoryEnum.BeastIdle:
							{
								return Sound.Cars.BeastRev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.F10Idle:
							{
								return Sound.Cars.F10Rev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.MirageIdle:
							{
								return Sound.Cars.MirageRev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.Na3mIdle:
							{
								return Sound.Cars.Na3mRev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.WheelieIdle:
							{
								return Sound.Cars.WheelieRev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.BeetleIdle:
							{
								return Sound.Cars.BeetleRev.Clip;			
							}
							case Catagory_Cars.CatagoryEnum.JeepIdle:
							{
								return Sound.Cars.JeepRev.Clip;			
							}
						}
					}
					// Reached when the inner switch has no match, such as 'none'; break leaves for
					// the final return null.
					break;
					
					case Catagory_Sound.CatagoryEnum.Derby:
					{
						switch (player.DerbyCatagory)
						{
							case Catagory_Derby.CatagoryEnum.Explosion:
							{
								// Random.Range with integers excludes the upper bound, so for
								// three clips the index is 0, 1 or 2. The length check returns
								// null instead of indexing an empty array.
								if (Sound.Derby.Explosion.Length > 0)
									return Sound.Derby.Explosion[UnityEngine.Random.Range(0,Sound.Derby.Explosion.Length)];
								else return null;
							}
							case Catagory_Derby.CatagoryEnum.LaunchingPunch:
							{
								return Sound.Derby.LaunchingPunch;
							}
							case Catagory_Derby.CatagoryEnum.MetalStamp:
							{
								return Sound.Derby.MetalStamp;
							}	
							case Catagory_Derby.CatagoryEnum.MetalStamp2:
							{
								return Sound.Derby.MetalStamp2;
							}	
							case Catagory_Derby.CatagoryEnum.ScoreboardWindowDisplay:
							{
								return Sound.Derby.ScoreboardWindowDisplay;								
							}
							case Catagory_Derby.CatagoryEnum.NumbersCountingLoop:
							{
								return Sound.Derby.NumbersCountingLoop;
							}
							case Catagory_Derby.CatagoryEnum.WaterSplash:
							{
								return Sound.Derby.WaterSplash;
							}
							case Catagory_Derby.CatagoryEnum.MineTicking:
							{
								return Sound.Derby.MineTicking;
							}
							case Catagory_Derby.CatagoryEnum.PunchImpact:
							{
								if (Sound.Derby.PunchImpact.Length > 0)
									return Sound.Derby.PunchImpact[UnityEngine.Random.Range(0,Sound.Derby.PunchImpact.Length)];
								else return null;
							}
							case Catagory_Derby.CatagoryEnum.CrateSmash:
							{
								return Sound.Derby.CrateSmash;
							}
							case Catagory_Derby.CatagoryEnum.GolemWake:
							{
								return Sound.Derby.GolemWake;
							}
							case Catagory_Derby.CatagoryEnum.GolemJump:
							{
								return Sound.Derby.GolemJump;
							}
							case Catagory_Derby.CatagoryEnum.GolemImpact:
							{
								return Sound.Derby.GolemImpact;
							}
							case Catagory_Derby.CatagoryEnum.UrnBreak:
							{
								return Sound.Derby.UrnBreak;
							}
							case Catagory_Derby.CatagoryEnum.Loopingfire:
							{
								return Sound.Derby.Loopingfire;
							}
							case Catagory_Derby.CatagoryEnum.CupcakeWake:
							{
								return Sound.Derby.CupcakeWake;
							}
							case Catagory_Derby.CatagoryEnum.CupcakeAttack:
							{
								return Sound.Derby.CupcakeAttack;
							}
							case Catagory_Derby.CatagoryEnum.CupcakeExplode:
							{
								return Sound.Derby.CupcakeExplode;
							}
							case Catagory_Derby.CatagoryEnum.GloveReload:
							{
								return Sound.Derby.GloveReload;
							}
						}
					}
					break;
					
					case Catagory_Sound.CatagoryEnum.Drag:
					{
						switch (player.DragCatagory)
						{
							case Catagory_Drag.CatagoryEnum.TiresScreetching:
							{
								return Sound.Drag.TiresScreetching;
							}
							case Catagory_Drag.CatagoryEnum.Boost:
							{
								return Sound.Drag.PickUpBoost;
							}
							case Catagory_Drag.CatagoryEnum.DragReadySteadyTick:
							{
								return Sound.Drag.DragReadySteadyTick;
							}
							case Catagory_Drag.CatagoryEnum.DragGo:
							{
								return Sound.Drag.DragGo;
							}	
							case Catagory_Drag.CatagoryEnum.JetFlying:
							{
								return Sound.Drag.JetFlying;
							}	
							case Catagory_Drag.CatagoryEnum.WallDestroy:
							{
								return Sound.Drag.WallDestroy;								
							}
							case Catagory_Drag.CatagoryEnum.AxeSwingHit:
							{
								return Sound.Drag.AxeSwingHit;
							}
							case Catagory_Drag.CatagoryEnum.RaceFirstPlace:
							{
								return Sound.Drag.RaceFirstPlace;
							}
						}
					}
					break;
					
					case Catagory_Sound.CatagoryEnum.EssentialSFX:
					{
						switch (player.EssentialSFXCatagory)
						{
							case Catagory_EssentialSFX.CatagoryEnum.CashEarned:
							{
								return Sound.EssentialSFX.CashEarned;
							}
							case Catagory_EssentialSFX.CatagoryEnum.CashSpent:
							{
								return Sound.EssentialSFX.CashSpent;
							}
							case Catagory_EssentialSFX.CatagoryEnum.GenericNotification:
							{
								return Sound.EssentialSFX.GenericNotification;
							}			
							case Catagory_EssentialSFX.CatagoryEnum.LevelUp:
							{
								return Sound.EssentialSFX.LevelUp;
							}
							case Catagory_EssentialSFX.CatagoryEnum.PremiumCurrencyEarned:
							{
								return Sound.EssentialSFX.PremiumCurrencyEarned;
							}			
							case Catagory_EssentialSFX.CatagoryEnum.PremiumCurrencySpent:
							{
								return Sound.EssentialSFX.PremiumCurrencySpent;
							}
							case Catagory_EssentialSFX.CatagoryEnum.SingleTap:
							{
								return Sound.EssentialSFX.SingleTap;
							}
						}
					}
					break;
					
					case Catagory_Sound.CatagoryEnum.Garage:
					{
						switch (player.GarageCatagory)
						{
							case Catagory_Garage.CatagoryEnum.CameraTransitionIn:
							{
								return Sound.Garage.CameraTransitionIn;
							}
							case Catagory_Garage.CatagoryEnum.CameraTransitionOut:
							{
								return Sound.Garage.CameraTransitionOut;
							}
							case Catagory_Garage.CatagoryEnum.FlippingPaper:
							{
								return Sound.Garage.FlippingPaper;
							}			
							case Catagory_Garage.CatagoryEnum.GarageDoorOpen:
							{
								return Sound.Garage.GarageDoorOpen;
							}
							case Catagory_Garage.CatagoryEnum.DailyGiftReceive:
							{
								return Sound.Garage.DailyGiftReceive;
							}			
							case Catagory_Garage.CatagoryEnum.InstallingNewPart:
							{
								return Sound.Garage.InstallingNewPart;
							}
							case Catagory_Garage.CatagoryEnum.DailyGiftOpen:
							{
								return Sound.Garage.DailyGiftOpen;
							}	
							case Catagory_Garage.CatagoryEnum.SelectingCarComponent:
							{
								return Sound.Garage.SelectingCarComponent;
							}
							case Catagory_Garage.CatagoryEnum.AchievementNotification:
							{
								return Sound.Garage.AchievementNotification;
							}
						}
					}
					break;
				}
			}
			break;
			
			// Only MainMenuMusic is matched here, so any other music entry returns null from this
			// method; playlists come from GetMusicAudioClipsFromSoundData.
			case CatagoryEnum.Music:
			{
				switch (player.MusicCatagory)
				{
					case Catagory_Music.CatagoryEnum.MainMenuMusic:
					{
						return Music.MainMenuMusic;
					}
				}
			}
			break;
		}
		// Shared fallback for every unmatched combination, including each 'none' value.
		return null;
	}
	
	/// <summary>
	/// Builds a track list for a music player. Array entries are returned as the asset's own
	/// arrays, so MusicPlayer indexes the stored array itself, and single clips are wrapped in new
	/// one-element arrays. A non-Music root or 'none' gives null.
	/// </summary>
	public AudioClip[] GetMusicAudioClipsFromSoundData(MusicPlayer player)
	{
		switch (player.RootCatagory)
		{
			case CatagoryEnum.Music:
			{
				switch (player.MusicCatagory)
				{
					case Catagory_Music.CatagoryEnum.BattleArenaTheme:
					{
						return Music.BattleArenaTheme;
					}
					case Catagory_Music.CatagoryEnum.DragraceTheme:
					{
						return Music.DragraceTheme;
					}
					case Catagory_Music.CatagoryEnum.MainMenuMusic:
					{
						// The array has one element even when the clip is unassigned, in which
						// case that element is null and the track count is still 1.
						AudioClip[] clips = {Music.MainMenuMusic};

						return clips;
					}
					case Catagory_Music.CatagoryEnum.OceanAmbience:
					{
						AudioClip[] clips = {Music.OceanAmbience};

						return clips;
					}
				}
			}
			break;
		}
		return null;
	}
	
	/// <summary>
	/// Reads only CarsCatagory and checks neither RootCatagory nor SoundCatagory, so it returns a
	/// record whenever a car entry is set. 'none' leaves rev null.
	/// </summary>
	public Catagory_Cars.RevSoundData GetRevData(SoundPlayer player)
	{
		Catagory_Cars.RevSoundData rev = null;
		
		switch (player.CarsCatagory)
		{
			case Catagory_Cars.CatagoryEnum.BeastIdle:
			{
				rev = Sound.Cars.BeastRev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.F10Idle:
			{
				rev = Sound.Cars.F10Rev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.MirageIdle:
			{
				rev = Sound.Cars.MirageRev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.Na3mIdle:
			{
				rev = Sound.Cars.Na3mRev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.WheelieIdle:
			{
				rev = Sound.Cars.WheelieRev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.BeetleIdle:
			{
				rev = Sound.Cars.BeetleRev;
			}
			break;
			case Catagory_Cars.CatagoryEnum.JeepIdle:
			{
				rev = Sound.Cars.JeepRev;
			}
			break;
		}
		return rev;
	}
}
