/*
 * Runs one race scene as a singleton. Spawned cars register through OnSpawnCar into AllCars, and
 * scene objects report shifts, jumps, damage, pickups and explosions through the On... callbacks.
 * The race moves from the drag phase into the battle arena. SetPlayingPhase switches controls and
 * camera, and Update times each phase and ranks the player by z position until the player's car
 * jumps. Damage per player index, XP, coins, diamonds and stats collect in fields until
 * OnLocalPlayerGameOver banks them into MetaGame's stash, saves, and schedules the end-game
 * window, whose callback GoToGarage loads scene 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Signature of Del_CarEnterArena, which OnCarImpactWithArena invokes with the car that hit the
	/// arena.
	/// </summary>
	public delegate void CarEnterArenaDelegate( CarInfo car );

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Several methods here also reach their own fields
	/// through it, such as Start and OnCarPickUpSupply.
	/// </summary>
	public static SceneManager instance;

	#region Variables/Properties
	public AutoCam				PlayerCam;
	public CarComponentsAsset	CarComponentsData;
	public AIProfilesData		AIProfilesData;
	public InGamePrefabs		InGamePrefabsData;
	public AllGameDamage		DamageData;
	public LanguageData			languageData;

	/// <summary>
	/// Last positive rank from GetPlayerRankAtRace. It stops changing once the player's car jumps
	/// and is then used for jump and win achievements and for the scoreboard's first-place flag.
	/// </summary>
	[HideInInspector]
	public int PlayerRank;
	
	public TouchController			HorizontalThumb;
	public CarPaddles				ReverseBTN;
	public CarPaddles				PaddleBTN;
	public CarPaddles				PunchBTN;
	public MiniMap					MiniMap;
	public DragRoad				DragRoad;
	public DragRaceCountDown		DragLightSign;
	public AIWayPoints				WayPoints;
	public CollectablesSpawner		SuppliesSpawner;
	public MetaScriptableObject	MetaCollectablesData;
	public EndGameWindow			Scoreboard;
	public MusicPlayer				BackgroundMusicPlayer;
	public Decal					HealthDecal;
	public Health					HealthUI;
	public Tutorial				Tutorial;
	public tk2dBaseSprite			Rank;
	public FinishRaceHUDManager	FinshRaceHUD;
	public CollectablesUIManager	BonusUIDisplayer;
	public PauseMenu				PauseMenu;


	/// <summary>
	/// Player-only currency totals for this match, added to MetaGame's stash in
	/// OnLocalPlayerGameOver.
	/// </summary>
	int coinsCollected;
	int diamondsCollected;

	/// <summary>
	/// Phase of the local player's car. Only SetPlayingPhase writes it, and the phase timers,
	/// analytics and drag mine counting read it through PlayingPhase.
	/// </summary>
	RacePhase			playingPhase;
	/// <summary>
	/// Set when the player's car starts jumping; from then on Update stops recomputing the rank.
	/// </summary>
	bool				PlayerCarJumped;
	/// <summary>
	/// Summed for every car, player or AI, and only sent to analytics at game over.
	/// </summary>
	float				totalGuardianDamage;
	float				experienceGained;
	int					numberOfFalls;
	float				multiplier;
	/// <summary>
	/// Set in OnLocalPlayerGameOver, then passed to the scoreboard and counted in stats.
	/// </summary>
	bool				mvp;
	bool				untouchable;
	/// <summary>
	/// Car-to-car damage keyed by the dealing car's PlayerIndex. It drives MVP selection and
	/// supplies the damage shown for index 0 on the scoreboard.
	/// </summary>
	Dictionary<int,float> allDamageDealt;

	/// <summary>
	/// Handed to MetaGame.ReceiveNewStatsFromBattle at game over. Leaving early replaces it with a
	/// fresh instance that only marks one match played.
	/// </summary>
	StatsData		statsData;

	PlayerCameraBehavior cinematic;

	/// <summary>
	/// Player crate counts by type, sent to analytics in GoToGarage only after the game has ended.
	/// </summary>
	SupplyItemsStruct suppliesCollected = new SupplyItemsStruct( );

	/// <summary>
	/// Set at game over. It stops the phase timers and makes GoToGarage and OnApplicationQuit save
	/// achievements instead of sending empty stats.
	/// </summary>
	bool gameIsEnded;
	/// <summary>
	/// Struct held in a field, so the += updates below change it in place. Only MineDamageReceived
	/// is read back, in the first-place jump check.
	/// </summary>
	DamageStruct playerDamageAnalysis = new DamageStruct() ;

	/// <summary>
	/// Subscribers hear about each car's arena impact before it is counted. Cleared in OnDestroy.
	/// </summary>
	public CarEnterArenaDelegate Del_CarEnterArena;
		
	public bool PlayerWon{private set; get;}
	public PlayerSpawner PlayersSpawner{ private set; get; }
	public PlayerCameraBehavior CamBehavior{ private set; get; }
	public bool PowerGloveMode{ private set; get; }
	/// <summary>
	/// Incremented on each arena impact call, with no check for the same car arriving twice.
	/// </summary>
	public int CarsReachedArena{ private set; get; }
	public int CurrentLevel{ private set; get; }
	public int CurrentXP{ private set; get; }
	/// <summary>
	/// Match XP buffer. Game over truncates it to int and adds it to MetaGame's XP.
	/// </summary>
	float ExperienceGained
	{
		set
		{
			experienceGained = value;
		}
		get
		{
			return experienceGained;
		}
	}

	public RacePhase PlayingPhase
	{
		get
		{
			return playingPhase;
		}
	}
	public GameObject CurrentCamObject{ private set; get; }
	public GameObject PlayerCar{ private set; get; }
	public List<CarInfo> AllCars{private set; get; }
	/// <summary>
	/// Returns the first Camera under the current camera object, inactive children included.
	/// Indexing [0] throws if there is none.
	/// </summary>
	public Camera CurrentCamera
	{
		get
		{
			return CurrentCamObject.GetComponentsInChildren< Camera >( true )[ 0 ];
		}
	}
	#endregion

	/// <summary>
	/// Becomes true when the player's car impacts the arena.
	/// </summary>
	bool PlayerFinishRace;

	#region Unity Callbacks
	void Awake( )
	{

		// PlayerCam becomes the current camera object, and is activated below if it starts
		// inactive.
		instance = this;
		// Created here so the damage callbacks can add to it as soon as cars exist.
		allDamageDealt = new Dictionary<int, float>();

		CurrentCamObject = PlayerCam.gameObject;
	
		// Start copies this to cinematic, which the shake calls in the damage and arena callbacks
		// use.
		CamBehavior = PlayerCam.GetComponentInChildren< PlayerCameraBehavior >( );
		CurrentCamObject.SetActive(true);
		// The arena HUD starts hidden; OnCarImpactWithArena turns it on when the player arrives.
		SetBattleArenaHud( false );
	
		statsData = new StatsData( );
		PlayerFinishRace = false;
		PlayerWon = false;

		ShowRank(true);
	
		DamageData.Other.FallDamage.UpdateCurrentValue( );

		// Snapshots taken at scene start. Game over writes new totals to MetaGame, not to these
		// properties.
		CurrentLevel = MetaGame.instance.Level;
		CurrentXP = MetaGame.instance.XP;
		
		// Convert.ToBoolean on the stored int makes any non-zero value enable the mode.
		PowerGloveMode = System.Convert.ToBoolean( EncryptedPlayerPrefs.GetInt( "Store_NitroPowerGlove" ) );
	}
	
	/// <summary>
	/// Time spent in each phase, built up by Update until game over and then sent to analytics.
	/// </summary>
	float dragraceTimeElapsed;
	float battleArenaTimeElapsed;
	void Start( )
	{
		// The drag theme loops through all tracks until OnArenaBreached switches to the arena
		// theme.
		BackgroundMusicPlayer.LoopingType = MusicPlayer.LoopType.AllTracks;
		BackgroundMusicPlayer.MusicCatagory = SoundData.Catagory_Music.CatagoryEnum.DragraceTheme;
		BackgroundMusicPlayer.Play( false );
		
		// Relies on Awake having already set CamBehavior.
		cinematic = instance.CamBehavior;
	}
	
	void OnValidate( )
	{
		
	}
	
	void OnDestroy( )
	{
		// Static fields outlive the scene, so they are cleared to stop later callers from reaching
		// this destroyed manager.
		Del_CarEnterArena = null;
		instance = null;
	}
	
	void Update( )
	{		
		// The spawner is looked up each frame until one is found.
		if ( PlayersSpawner == null )
			PlayersSpawner = PlayerSpawner.GetFirstSpawner( );

		// Rank is only updated before the player's jump. A result of 0 means there is no player
		// car yet, and the sprite is left as it is.
		if(!PlayerCarJumped)
		{
			int rank = GetPlayerRankAtRace( );
			if(rank > 0 )
			{
				// Sprite names are the rank number followed by "Rank", so rank 2 uses "2Rank".
				Rank.SetSprite( rank.ToString() + "Rank");
				PlayerRank = rank;
			}
		}
	
		if ( ! gameIsEnded )
		{
			// Only the Battle and Drag phases collect time; any other phase adds nothing.
			switch ( PlayingPhase )
			{
			case RacePhase.Battle:
				battleArenaTimeElapsed += Time.deltaTime;
				break;

			case RacePhase.Drag:
				dragraceTimeElapsed += Time.deltaTime;
				break;
			}
		}

	}

	/// <summary>
	/// Rank is 1 plus the number of AI cars further along z than the player. For example, a player
	/// at z 50 with AI cars at 80, 40 and 60 is rank 3. An AI car at equal z does not push the
	/// player down. Returns 0 when there is no player car, and needs AllCars once a player car
	/// exists.
	/// </summary>
	public int GetPlayerRankAtRace()
	{
		if ( PlayerCar != null )
		{
			int rank = 1;
			for(int i = 0; i < AllCars.Count; ++i )
			{
				if( AllCars[i].IsAICar)
				{
					if(PlayerCar.transform.position.z < AllCars[i].transform.position.z)
					{
						rank ++;
					}
				}
			}
			return rank;
		}

		return 0;
	}

	#endregion

	#region Game Scenes Methods/Callbacks
	
	/// <summary>
	/// Game Scene Methods/Callbacks
	/// </summary>

	public void SetPlayingPhase( RacePhase newPhase, GameObject car=null, bool updateControlsInstantly=false )
	{
		// With no car given, the phase belongs to the local player. It is stored, passed to the
		// player's controller, and picks the drag camera or, for any other phase, the battle
		// camera. PlayerCar must already be set.
		if ( car == null )
		{
			playingPhase = newPhase;
			CustomMobileController ctrl = PlayerCar.GetComponent< CustomMobileController >( );

			if ( ctrl != null )
				ctrl.SetPlayingPhase( newPhase, updateControlsInstantly );
		
			if ( newPhase == RacePhase.Drag )
				CamBehavior.SetCamType( PlayerCameraBehavior.CamType.Drag );
			else
				CamBehavior.SetCamType( PlayerCameraBehavior.CamType.Battle );
		}
		else
		{
			// For a specific car only its controller changes; playingPhase follows only when that
			// car is not AI.
			CustomMobileController ctrl = car.GetComponent< CustomMobileController >( );
			CarInfo info = ctrl.GetComponent< CarInfo >( );

			if ( ctrl != null )
			{	
				if ( info && !info.IsAICar )
					playingPhase = newPhase;

				ctrl.SetPlayingPhase( newPhase, updateControlsInstantly );
			}
		}
	}
	
	/// <summary>
	/// Swaps in a new local player car, aims the camera at it and binds the on-screen thumb,
	/// paddles, punch and mini-map to its controller. With the flag set and a new car given, the
	/// old car object is destroyed before the field is overwritten.
	/// </summary>
	public void SetLocalPlayer( GameObject PlayerCar, bool destroyCurrentLocalPlayer=false ) 
	{
		if ( destroyCurrentLocalPlayer && PlayerCar != null )
			Destroy( this.PlayerCar );
		
		this.PlayerCar = PlayerCar;
		
		PlayerCam.SetTarget( PlayerCar.transform );
		
		PlayerCar.GetComponent<CustomMobileController>().SetControllerButtons( HorizontalThumb, ReverseBTN, PaddleBTN, PunchBTN, MiniMap );
	}
	
	public void SetBattleArenaHud( bool display )
	{
		// The place indicator follows the flag, while the health indicator is always hidden here.
		PlaceIndicator.isDisplayed = display;
		HealthIndicator.isDisplayed = false;
	}
	
	public void StartDragPhase( )
	{
		OnDragStart( );
	}
	
	/// <summary>
	/// Spawns a floating number at the object. The damage is truncated to int: 12.7 shows "+12" in
	/// green, and -3.4 shows "-3" in red. A value of -0.5 truncates to 0 and shows "0" in red,
	/// because the sign test uses the untruncated value.
	/// </summary>
	void CreateDamageFloatingText( GameObject attachedTo, float damage )
	{
		string damageText = string.Empty;
		GameObject prefab = instance.InGamePrefabsData.UI.InGameFloatingText;
		
		GameObject newObj = ( GameObject )Instantiate( prefab, attachedTo.transform.position, Quaternion.identity );
		
		FloatingText floatText = newObj.GetComponent< FloatingText >( );
		
		damageText = ( ( int )damage ).ToString( );
		
		if ( damage >= 0.0f )
		{
			damageText = "+" + damageText;
			floatText.SetText( damageText, new Color( 0.0f, 1.0f, 0.0f, 1.0f ) );
		}
		else
		{
			floatText.SetText( damageText, new Color( 1.0f, 0.0f, 0.0f, 1.0f ) );
		}
		
		FloatingText.ValueByTime[] params_ = new FloatingText.ValueByTime[ 2 ]; 
		
		params_[0] = new FloatingText.ValueByTime( 1.0f, 0.5f );
		params_[1] = new FloatingText.ValueByTime( 0.0f, 1.0f );
		
		// The two ValueByTime entries and an upward offset of 35 units are passed to the float
		// animation.
		floatText.StartFloating( 1.0f, params_, Vector3.up * 35.0f );
	}
	
	#region Car Callbacks
	
	/// <summary>
	/// Adds the car to AllCars, creating the list on the first spawn. For the player car, the drag
	/// tutorial shows while completed races are below SHOW_TUTORIAL_COUNT. AI spawns are reported
	/// to analytics under the AI's name.
	/// </summary>
	public void OnSpawnCar( CarInfo whichCar )
	{
		if ( AllCars == null )
			AllCars = new List<CarInfo>( );
	
		if ( whichCar != null )
		{
			AllCars.Add( whichCar );


			if(!whichCar.IsAICar)
			{
				if(MetaGame.instance.CompletedRacesCount < MetaGame.SHOW_TUTORIAL_COUNT)
				{					
					Tutorial.ShowDragRaceTutorial();
				}
			}
		}

		if(whichCar.IsAICar)
		{
			GA.API.Design.NewEvent("Player:Other:AI:" + whichCar.PlayerName );
		}
	}

	/// <summary>
	/// Starts the drag for each registered car through its DragCTRL, and also through AIControl for
	/// AI cars.
	/// </summary>
	public void OnDragStart()
	{
		foreach ( CarInfo car in AllCars ) 
		{
			car.DragCTRL.OnDragStart();
			
			if ( car.IsAICar )
				car.GetComponent< AIControl >( ).OnDragStart();
		}
	}

	/// <summary>
	/// Counts player boosts; the third-place check in OnCarStartJumping needs exactly one.
	/// </summary>
	public void OnCarTriggerBoost( CarInfo whichCar )
	{
		if(!whichCar.IsAICar)
		{
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.JetPack, 1.0f );
			
			boostTriggered ++;
		}
	}

	/// <summary>
	/// Only a Perfect shift by the player's own car earns PerfectShiftXP and a stats point.
	/// </summary>
	public void OnDragCarShift( CarInfo whichCar,  DragShiftResult shiftResult )
	{ 
		if ( whichCar != null && PlayerCar != null && whichCar == PlayerCar.GetComponent< CarInfo >( ) ) 
		{
			if ( shiftResult == DragShiftResult.Perfect )
			{
				ExperienceGained += MetaCollectablesData.Experience.PerfectShiftXP;
				statsData.PerfectShifts ++;
			}
		}
	}
	
	/// <summary>
	/// Marks a car's leap at the end of the drag. For the player, the rank stops updating, the
	/// finish HUD opens and the placement is reported. First place plays a sound and can earn
	/// achievements. Third place with exactly one drag mine, one boost and one drag crate earns
	/// ForwardisBetter.
	/// </summary>
	public void OnCarStartJumping( CarInfo whichCar )
	{
		whichCar.GloveCannon.OnCarStartJumping();
		if(whichCar.IsAICar)
		{
			whichCar.GetComponent<AIControl>( ).OnDragJump();
		}
		else
		{
			PlayerCarJumped = true;
			FinshRaceHUD.ShowWindow();
			GA.API.Design.NewEvent("Player:Drag:Place", (float)PlayerRank );

			if(PlayerRank == 1)
			{
				AchievementManager.Instance.AddProgressToAchievement( AchievementId.SpeedDemon, 1.0f );
				// Needs no mine damage taken by the player during the match up to this jump.
				if(playerDamageAnalysis.MineDamageReceived == 0 )
				{
					AchievementManager.Instance.AddProgressToAchievement( AchievementId.HighSpeedChase, 1.0f );
				}
				SoundPlayer soundPlayer = SoundPlayer.CreateSoundPlayerAtLocation( whichCar.transform.position, 3.0f );
				soundPlayer.Channel = SoundChannel.SFX;
				soundPlayer.RootCatagory = SoundData.CatagoryEnum.Sound;
				soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Drag;
				soundPlayer.DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.RaceFirstPlace;
				soundPlayer.Play( true );
			}


			if(PlayerRank == 3)
			{
				if(minesTriggered == 1)
				{
					if(boostTriggered == 1)
					{
						if(dragCratesCollected == 1)
						{
							AchievementManager.Instance.AddProgressToAchievement( AchievementId.ForwardisBetter, 1.0f );
						}
					}
				}
			}
			if( MetaGame.instance.CompletedRacesCount < MetaGame.SHOW_TUTORIAL_COUNT )
			{
				// Started by name. The coroutine waits 3 seconds and for the pause menu to close.
				StartCoroutine( "ShowBattleArenaTutorial" );
			}
		}
	}

	IEnumerator ShowBattleArenaTutorial()
	{
		yield return new WaitForSeconds( 3.0f );
		
		// Polls at each end of frame so the tutorial does not open while the pause menu is up.
		while(PauseMenu.isDisplayed)
		{
			yield return new WaitForEndOfFrame();
		}
		Tutorial.ShowBattleArenaTutorial();
	}

	/// <summary>
	/// Any car's breach activates the supply spawner and restarts the music on the arena theme, on
	/// each call. Only the player's car earns DragJumpFirstXP.
	/// </summary>
	public void OnArenaBreached( CarInfo whichCar )
	{
		SuppliesSpawner.Activate( );
		
		if ( whichCar != null && PlayerCar != null && whichCar == PlayerCar.GetComponent< CarInfo >( ) )
		{
			ExperienceGained += MetaCollectablesData.Experience.DragJumpFirstXP;
		}


		BackgroundMusicPlayer.LoopingType = MusicPlayer.LoopType.LastTrack;
		BackgroundMusicPlayer.MusicCatagory = SoundData.Catagory_Music.CatagoryEnum.BattleArenaTheme;
		
		// The looping type is LastTrack only while ResetTracks runs; AllTracks is set again before
		// playing.
		BackgroundMusicPlayer.ResetTracks( );
		
		BackgroundMusicPlayer.LoopingType = MusicPlayer.LoopType.AllTracks;
		BackgroundMusicPlayer.Play( false );
	}
	
	/// <summary>
	/// Subscribers are notified before the car is counted. AI cars hand over to AIControl. For the
	/// player the camera shakes, the race counts as finished and the arena HUD appears.
	/// </summary>
	public void OnCarImpactWithArena( CarInfo whichCar )
	{
		if ( Del_CarEnterArena != null )
			Del_CarEnterArena( whichCar );
		
		++CarsReachedArena;
		
		if ( whichCar.IsAICar )
		{
			whichCar.GetComponent< AIControl >( ).OnImpactWithArena( );
		}
		else
		{
			cinematic.ShakeCamera( 0.5f,false,PlayerCameraBehavior.ShakeMode.ExplosionDamage);
			
			PlayerFinishRace = true;
			
			SetBattleArenaHud( true );
		}
	}
	
	public void OnExplodeCar( CarInfo whichCar, CarInfo killer, bool isEliminated=false )
	{
		// A kill by the player counts toward DadsGoodWhisky before the elimination below, so a
		// last-car game over stashes and saves it with its match.
		if ( !killer.IsAICar && killer != whichCar )
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.DadsGoodWhisky, 1.0f );

		// Elimination runs before the player's explosion effects, so game over can already have
		// fired when they show.
		if ( ! isEliminated )
			OnCarEliminatedFromRace( whichCar, killer );
		
		if ( ! whichCar.IsAICar )
		{
			if(PlayingPhase == RacePhase.Battle)
			{
				GA.API.Design.NewEvent("Player:Battle:Explode");
			}
			else
			{
				GA.API.Design.NewEvent("Player:Drag:Explode");
			}
			HealthDecal.ShowCrackDecal();
			PlayerCam.SetTarget(null);
		}
	
		// If the victim is not visible on screen, the next bonus popup takes the victim's mini-map
		// position in the HUD.
		if ( !killer.IsAICar && killer != whichCar )
		{
			Vector3 where = whichCar.transform.position;
			if(!whichCar.IsRendererVisible)
			{
				BonusUIDisplayer.SetCustomHudPositionForNextItem(MiniMap.GetCarLocationInHud(whichCar));
			
			}
			BonusUIDisplayer.AddKills( 1, where );
		}
	}
	
	public void OnCarEliminatedFromRace( CarInfo whichCar, CarInfo lastDamageSource )
	{
		// List.Remove leaves AllCars unchanged if the car is not in it.
		AllCars.Remove( whichCar );
	
		// The last damage source must not be null. Kill XP and the kill stat go to the player
		// whenever the player dealt the last hit to another car, before a last-car game over saves
		// them.
		if ( ! lastDamageSource.IsAICar && lastDamageSource != whichCar )
		{
			ExperienceGained += MetaCollectablesData.Experience.CarsLastHitXP;
	
			statsData.Kills ++;
		}
	
		// With one car left, that car becomes invulnerable and is declared the winner. For
		// example, with 3 cars, the second elimination triggers this. If the survivor is the
		// player, game over runs from OnLastCarStanding.
		if ( AllCars.Count == 1 )
		{
			AllCars[ 0 ].SetCarInvulnerable( true );
			OnLastCarStanding( AllCars[ 0 ] );
		}
	
		// An eliminated player ends the match as a loss.
		if ( PlayerCar != null && whichCar == PlayerCar.GetComponent< CarInfo >( ) )
			OnLocalPlayerGameOver( false );
	}

	public void OnCarReceiveDamage( CarInfo whichCar, GameObject damageSource, float damage )
	{
		// Player damage of at least 1 shows the damage decal and adds the raw damage as
		// HighwayToHell progress.
		if(damage >= 1 && !whichCar.IsAICar)
		{
			HealthDecal.ShowDamageDecal();
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.HighwayToHell, damage);
		}
	}
	
	public void OnCarReceiveCarDamage( CarInfo whichCar, CarInfo damageSource, float damage )
	{
		// Damage of at least 1 between different cars is recorded under the dealer's index. For
		// example, 30 and then 25 from index 2 gives 55.
		if(damage >= 1 && damageSource != whichCar)
		{
			if(allDamageDealt.ContainsKey(damageSource.PlayerIndex))
			{
				allDamageDealt[damageSource.PlayerIndex] += damage;
			}
			else
			{
				allDamageDealt.Add(damageSource.PlayerIndex, damage );
			}
		}
		
		
		// Player-dealt damage to other cars earns XP_PerDamageDealt per point and Punisher
		// progress, with no 1-point floor.
		if ( !damageSource.IsAICar && damageSource != whichCar )
		{
			ExperienceGained += MetaCollectablesData.Experience.XP_PerDamageDealt * damage;
			
			playerDamageAnalysis.PunchDamageDealt += damage;
			
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.Punisher, damage );
		
		}
	
		// Damage to the player is summed whatever its size or source, including self-damage.
		if ( ! whichCar.IsAICar )
			playerDamageAnalysis.PunchDamageReceived += damage;
	}
	
	public void OnCarReceiveMineDamage( CarInfo whichCar, Mine whichMine, float damage )
	{
		if ( ! whichCar.IsAICar )
		{
			playerDamageAnalysis.MineDamageReceived += damage;
			cinematic.ShakeCamera( 0.75f,false,PlayerCameraBehavior.ShakeMode.ExplosionDamage );
		}
	}
	
	public void OnCarReceiveRocketDamage( CarInfo whichCar, Rocket whichRocket, float damage )
	{
	}
	
	public void OnCarReceiveBarrelDamage( CarInfo whichCar, ExplosiveBarrel whichBarrel, float damage )
	{
		// Barrel damage taken by the player shakes the camera. Damage to an AI car counts as dealt
		// by the player only when the player triggered the barrel.
		if ( ! whichCar.IsAICar )
		{
			playerDamageAnalysis.BarrelDamageReceived += damage;
			cinematic.ShakeCamera( 0.75f, false, PlayerCameraBehavior.ShakeMode.ExplosionDamage );
		}
		else if( whichBarrel && whichBarrel.Triggerer &&  !whichBarrel.Triggerer.IsAICar)
		{
			playerDamageAnalysis.BarrelDamageDealt += damage;
		}
	}
	
	public void OnCarReceiveGuardianDamage( CarInfo whichCar, float damage )
	{
		totalGuardianDamage += damage;
	}
	
	public void OnCarReceiveSwingDamage( CarInfo whichCar, float damage )
	{
	}
	
	public void OnCarReceiveShockwaveForce( CarInfo whichCar, Vector3 force )
	{
	}

	public void OnCarReceivePunch( CarInfo whichCar, CarInfo fromCar )
	{
		if ( ! whichCar.IsAICar)
		{
			cinematic.ShakeCamera( 0.35f, false,PlayerCameraBehavior.ShakeMode.GloveDamage );
		} 
	}
	
	public void OnBarrelReceivePunch( CarInfo whichCar, ExplosiveBarrel whichBarrel )
	{
		
	}
	
	public void OnCarPickUpSupply( CarInfo whichCar, PickupItem.CrateItem whichCrate,Vector3 FromLocation )
	{
		

		// Repair crates heal any car. All other handling is for the player only.
		if(whichCrate.ItemType == SupplyDropType.Repair)
		{
			instance.OnCarCollectHealth(whichCar, (int) whichCrate.Amount,FromLocation);
		}
		
		if ( ! whichCar.IsAICar )
		{
			// Stats and CrateDestroyer progress count crates of every type, not just the three
			// handled below.
			statsData.CratesPickedUp ++;
			

			if ( whichCrate.ItemType == SupplyDropType.Coins )
			{
				suppliesCollected.CoinCrates ++;
				OnCarCollectCoin( whichCar, ( int )whichCrate.Amount, FromLocation );
			}
			else if ( whichCrate.ItemType == SupplyDropType.Diamonds )
			{
				suppliesCollected.DiamondCrates ++;
				OnCarCollectDiamond( whichCar, ( int )whichCrate.Amount,FromLocation );
			}
			else if ( whichCrate.ItemType == SupplyDropType.Repair )
			{
				HealthDecal.ShowGreenDecal();

				suppliesCollected.RepairCrates ++;
			}
			

			AchievementManager.Instance.AddProgressToAchievement( AchievementId.CrateDestroyer, 1.0f );
		}
	}
	
	public void OnCarCollectCoin( CarInfo whichCar, int amount,Vector3 FromLocation )
	{
		

		// Coins add to the match total, to XP at XP_PerCoin each, and to stats. For example, 20
		// coins at 2 XP each add 40 XP.
		if ( ! whichCar.IsAICar )
		{
			coinsCollected += amount;
			
			ExperienceGained += MetaCollectablesData.Experience.XP_PerCoin * amount;
	
			statsData.CoinsCollected += amount;
			if(BonusUIDisplayer)
			{
				BonusUIDisplayer.AddSilver(amount, FromLocation);
			}

		}
	}

	public void OnCarExperienceGained( CarInfo whichCar, int amount )
	{
		if ( ! whichCar.IsAICar )
		{
			ExperienceGained += amount;
		}
	}
	
	public void OnCarCollectHealth( CarInfo whichCar, int amount ,Vector3 FromLocation)
	{
		// The heal goes to any car, and ApplyHeal sets the player's health UI. The player's popup
		// and decal follow below.
		whichCar.ApplyHeal( whichCar.gameObject, amount );
		
		if ( ! whichCar.IsAICar )
		{
			if(BonusUIDisplayer)
			{
				BonusUIDisplayer.AddRepair(amount, FromLocation);
			}

			HealthDecal.ShowGreenDecal();
		}
	}
	
	public void OnCarCollectDamageBonus( CarInfo whichCar, int amount )
	{
	}

	public void OnCarPickUpBonus(CarInfo info, PickupItem item)
	{
		// Drag crates, counted for the third-place check in OnCarStartJumping.
		if ( !info.IsAICar )
		{
			AchievementManager.Instance.AddProgressToAchievement(AchievementId.CrateDestroyer,1);
			dragCratesCollected ++;
		}
	}

	public void OnCarCollectDiamond( CarInfo whichCar, int amount,Vector3 FromLocation )
	{
		// Diamonds add to the stash total and stats but give no XP, unlike coins.
		if ( ! whichCar.IsAICar )
		{
			statsData.DiamondsCollected += amount;

			diamondsCollected += amount;
			if(BonusUIDisplayer)
			{
				BonusUIDisplayer.AddGold(amount, FromLocation);
			}
		}
	}
	/// <summary>
	/// Player counters read by the third-place achievement check when the player's car jumps.
	/// </summary>
	int minesTriggered;
	int boostTriggered;
	int dragCratesCollected;
	public void OnDetonateMine( CarInfo whichCar, Mine whichMine )
	{
		if ( ! whichCar.IsAICar )
		{
			statsData.MinesDetonated ++;

			// MinesDetonated counts mines in every phase, but minesTriggered counts drag mines
			// only.
			if(PlayingPhase == RacePhase.Drag)
			{
				minesTriggered ++;
			}
		}
	}
	
	public void OnDetonateBarrel( CarInfo whichCar, ExplosiveBarrel whichBarrel )
	{
		if ( whichCar != null && ! whichCar.IsAICar )
		{
			statsData.BarrelsDetonated ++;
		}
	}
	
	public void OnCarFall( CarInfo whichCar )
	{
		// Player falls, sent to analytics from GoToGarage.
		if ( ! whichCar.IsAICar )
		{
			numberOfFalls ++;

			AchievementManager.Instance.AddProgressToAchievement( AchievementId.TheArcade, 1.0f );


			
		}
	}

	public void OnCarFallIntoDragVoid(CarInfo whichCar)
	{
		GA.API.Design.NewEvent("Player:Drag:FallBug");
	}
	
	public void OnRocketsAttackCountDownSecond( float currentCountDown )
	{
	}
	
	public void OnRocketsPhaseStart( )
	{
		MessageManager.instance.ShowCustomMessage( "Rockets Attack Has Started !", 3.0f );
	}
	
	public void OnCanyonCrackingCountDownSecond( float currentCountDown )
	{
	}
	
	public void OnCanyonCrackingStart( )
	{
		MessageManager.instance.ShowCustomMessage( "The Canyon is falling down !!!", 3.0f );
	}
	
	public void OnCanyonChunkDetach( GameObject whichChunk )
	{
		// Each chunk detach makes every AI car pick a new destination.
		foreach( CarInfo carInfo in AllCars )
		{
			if ( carInfo.IsAICar )
			{
				AIControl ctrl = carInfo.GetComponent< AIControl >( );
				
				ctrl.AllocateNewDestination( );
			}
		}
	}
	
	public void OnSpawnRocket( Vector3 rocketLocation, Vector3 rocketTarget )
	{
	}
	
	/// <summary>
	/// Any last car stops colliding and moving. For the player, LastCarStandingXP is added before
	/// game over runs as a win, so that XP is included in the banked total.
	/// </summary>
	public void OnLastCarStanding( CarInfo whichCar )
	{
		if ( ! whichCar.IsAICar )
		{
			ExperienceGained += MetaCollectablesData.Experience.LastCarStandingXP;

			AchievementManager.Instance.AddProgressToAchievement( AchievementId.SpanishInquisitionCar, 1.0f );
			OnLocalPlayerGameOver( true );
		}
	
		foreach( Collider c in whichCar.GetComponentsInChildren< Collider >( ) )
			c.enabled = false;
	
		whichCar.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	/// <summary>
	/// Ends the match for the local player. MVP and untouchable rewards and the win-only
	/// achievements come first. Then currencies, truncated XP, the new level and achievement
	/// rewards go into MetaGame's stash and are saved. After the save, analytics are sent, stats
	/// are updated and handed over, and the end-game window opens 2 seconds later.
	/// </summary>
	public void OnLocalPlayerGameOver( bool winner )
	{
		if ( IsLocalPlayerMVP( ) )
		{
			MetaGame.instance.AddCoinsToStash( MetaCollectablesData.MVP_SilverReward );
			mvp = true;
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.SupremeBeing, 1.0f );

			if(MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Carbody, 0) == 3)
			{
				AchievementManager.Instance.AddProgressToAchievement( AchievementId.MakeItTurbo, 1.0f);
			}
		}
		
		CarInfo localPlayerInfo = null;
		if ( PlayerCar != null )
			localPlayerInfo = PlayerCar.GetComponent< CarInfo >( );
		
		// Untouchable needs a player car that reports no damage.
		if ( localPlayerInfo != null && ! localPlayerInfo.IsDamaged )
		{
			MetaGame.instance.AddDiamondsToStash( MetaCollectablesData.Untouchable_GoldReward );
			untouchable = true;
			AchievementManager.Instance.AddProgressToAchievement( AchievementId.FiftyShadesOfSilver, 1.0f );
		}

		if(winner)
		{
			if(MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Carbody, 0) == 5)
			{
				AchievementManager.Instance.AddProgressToAchievement( AchievementId.CannonFodder, 1.0f);
			}
			if(	localPlayerInfo.Health < 5 )
			{
				AchievementManager.Instance.AddProgressToAchievement( AchievementId.ThickHead,1.0f );
			}
			// SneakyB needs at least 100 car damage dealt under the player's index, with all four
			// listed components at tier 1. Deadeye below needs first place with all four at tier
			// 3.
			if(allDamageDealt.ContainsKey(localPlayerInfo.PlayerIndex) && allDamageDealt[localPlayerInfo.PlayerIndex] >= 100 )
			{
				if(MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.CarTexture, 0) == 1
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Glove, 0) == 1
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.HiddenLight, 0) == 1
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Skid, 0) == 1
				   )
				{
					AchievementManager.Instance.AddProgressToAchievement( AchievementId.SneakyB,1.0f );
				}
			}

			if(PlayerRank == 1)
			{
				if(MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.CarTexture, 0) == 3
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Glove, 0) == 3
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.HiddenLight, 0) == 3
				   &&
				   MetaGame.instance.GetCarComponentTierFromPersistent(CarComponents.Skid, 0) == 3
				    )
				{
					AchievementManager.Instance.AddProgressToAchievement(AchievementId.Deadeye,1.0f );
				}
			}

		}

		MetaGame.instance.AddCoinsToStash( this.coinsCollected );
		MetaGame.instance.AddDiamondsToStash( this.diamondsCollected );
		// XP is truncated, so 37.9 gained adds 37. The level is then recomputed from the new XP
		// total.
		MetaGame.instance.XP += (int)experienceGained;
		MetaGame.instance.Level = GeneralSettings.Instance.Experience.ExperienceToLevel(MetaGame.instance.XP) ;

		AchievementManager.Instance.AddAchievementRewardsToStash( );
		AchievementManager.Instance.AddUnlockedAchievementsToStash( );

		MetaGame.instance.SaveStashToPersistent( );

		if ( mvp )
		{
			GA.API.Design.NewEvent( "Player:MVP" );
			statsData.MVP ++;
		}
		
		if ( untouchable )
		{	
			GA.API.Design.NewEvent( "Player:Untouchable" );
			statsData.Untouchable ++;
		}
		
		if ( winner )
		{
			GA.API.Design.NewEvent( "Player:Battle:Win" );
			PlayerWon = winner;
			statsData.Wins ++;
		}
	
		GA.API.Design.NewEvent( "Player:Drag:TimeElapsed:" + Application.loadedLevelName, dragraceTimeElapsed );
		GA.API.Design.NewEvent( "Player:Battle:TimeElapsed:" + Application.loadedLevelName, battleArenaTimeElapsed );

		GA.API.Design.NewEvent( "Player:Guardian:" + Application.loadedLevelName, totalGuardianDamage );
		
		// Marks one AI match played.
		statsData.AIMatchesPlayed = 1;
		MetaGame.instance.ReceiveNewStatsFromBattle( statsData );
	
		gameIsEnded = true;
			
		// ShowEndGameWindow is invoked by name after 2 seconds.
		Invoke( "ShowEndGameWindow", 2.0f );

		// This count decides whether the drag and arena tutorials still show.
		MetaGame.instance.CompletedRacesCount ++;


	}
	
	/// <summary>
	/// Picks the index with the highest damage at or above MVP_DamageThreshold, keeping the first
	/// key found on ties. Only index 0 counts as the local player. For example, with a threshold of
	/// 50, {0: 60, 3: 80} picks 3, so there is no MVP, while {0: 60, 3: 40} picks 0. If no entry
	/// qualifies, id stays -909 and the result is false.
	/// </summary>
	bool IsLocalPlayerMVP()
	{
		float highestDamage = -999;
		int id = -909;
		int[] ids = new int[this.allDamageDealt.Keys.Count];
		allDamageDealt.Keys.CopyTo(ids, 0);
		for(int i= 0 ; i < ids.Length; ++ i )
		{
			if(allDamageDealt[ids[i]] >= MetaCollectablesData.MVP_DamageThreshold && allDamageDealt[ ids[i] ] > highestDamage)
			{
				highestDamage = allDamageDealt[ids[i]];
				id = ids[i];
			}
		}
		if(id == 0)
		{
			return true;
		}
		
		return false;
	}
	private void ShowEndGameWindow()
	{
		float playerDamageDealt = 0.0f;
		// The player's damage is read under index 0 and stays 0 if the player dealt none.
		allDamageDealt.TryGetValue( 0, out playerDamageDealt );
		// PlayerWon fills two arguments, and the first-place flag comes from PlayerRank. The
		// callback GoToGarage runs when the window closes.
		Scoreboard.PlayScoreboard(PlayerWon, playerDamageDealt, statsData.Kills, PlayerWon, PlayerRank==1?true:false, statsData.CoinsCollected, statsData.DiamondsCollected, mvp, untouchable, new EndGameWindow.WindowCallBack(GoToGarage) );
		
	}

	/// <summary>
	/// Leaving before game over records one played match with empty stats. After game over,
	/// achievements are saved and crate and currency totals go to analytics. The static destination
	/// index outlives the level load below.
	/// </summary>
	public void GoToGarage( )
	{
		GA.API.Design.NewEvent( "Player:Battle:Falls:" + Application.loadedLevelName, ( float )this.numberOfFalls );
		
		if ( !gameIsEnded)
		{
			statsData = new StatsData();
			statsData.AIMatchesPlayed = 1;
			MetaGame.instance.ReceiveNewStatsFromBattle( statsData );
		}
		else
		{
			AchievementManager.Instance.Save( );
		
			GA.API.Design.NewEvent( "Player:SilverCrates Collected", ( float )this.suppliesCollected.CoinCrates );
			GA.API.Design.NewEvent( "Player:GoldCrates Collected", ( float )this.suppliesCollected.DiamondCrates );
			GA.API.Design.NewEvent( "Player:RepairCrates Collected", ( float )this.suppliesCollected.RepairCrates );

			GA.API.Design.NewEvent( "Player:Silver Collected", ( float )this.coinsCollected );
			GA.API.Design.NewEvent( "Player:Gold Collected", ( float )this.diamondsCollected );
			
		}

		iTween.Stop( );
	
		ScenesComunicator.DestinationSceneIndex = 2;
		Application.LoadLevel( 1 );
	}
	
	void OnApplicationQuit()
	{
		
		// Uses the same stats and achievements split as GoToGarage, then reports the quit under
		// the current phase.
		if ( !gameIsEnded)
		{
			statsData = new StatsData();
			statsData.AIMatchesPlayed = 1;
			MetaGame.instance.ReceiveNewStatsFromBattle( statsData );
		}
		else
		{
			AchievementManager.Instance.Save( );

		}

		if(PlayingPhase == RacePhase.Battle)
		{
			GA.API.Design.NewEvent( "Quit:BattleArena:" + Application.loadedLevelName);
		}
		else
		{
			GA.API.Design.NewEvent( "Quit:DragRace:" + Application.loadedLevelName  );
		}
	}

	#endregion

	#endregion

	#region Declarations
	
	/// <summary>
	/// Player damage totals split by source and direction.
	/// </summary>
	private struct DamageStruct
	{
		public float PunchDamageDealt;
		public float PunchDamageReceived;
		public float BarrelDamageDealt;
		public float BarrelDamageReceived;
		public float MineDamageReceived;
	}

	/// <summary>
	/// Player crate counts by type, sent to analytics in GoToGarage.
	/// </summary>
	struct SupplyItemsStruct
	{
		public int CoinCrates;
		public int DiamondCrates;
		public int RepairCrates;
	}

	#endregion

	internal void ShowRank(bool show)
	{
		// Awake calls this with true, so the rank sprite starts visible.
		Rank.gameObject.SetActive(show);
	}


	/// <summary>
	/// Returns text for the ID in the selected language. Arabic text passes through ArabicFixer.Fix
	/// with both flags false, and any other selection uses English.
	/// </summary>
	public string GetWordByID(int ID)
	{

		if(MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
		{

			return ArabicFixer.Fix(this.languageData.GetTextForID(ID, User.Languages.Arabic),false,false);
		}
		return this.languageData.GetTextForID(ID, User.Languages.English);
	
	}
}
