/*
 * Plays clips chosen by category on an AudioSource. SoundPlayer looks up its clip in the SoundData
 * asset through SoundManager and asks the manager to start it. MusicPlayer extends this into a
 * playlist that advances when each track ends. Auto-play starts in Start or, with playOnEnabled,
 * in OnEnable, and OnValidate keeps the category fields consistent in the editor by clearing
 * subcategories that do not apply.
 */
using UnityEngine;

public class MusicPlayer : SoundPlayer
{
	#region Start/Frame Update/Init
	public enum LoopType
	{
		AllTracks,
		LastTrack,
		None
	}
	
	[ShowIfBool("oneShot", false)]
	public LoopType LoopingType = LoopType.None;
	
	/// <summary>
	/// Does not call base.Start, because Play fetches its own track list. Looping plays pass false
	/// so that LoopingType is kept; Play(true) would reset it to None.
	/// </summary>
	protected override void Start ()
	{
		if(playAutomatically && !playOnEnabled)
		{
			if (LoopingType != LoopType.None && oneShot == false)
			{
				Play(false);
			}
			else
			{
				Play(true);
			}
		}
	}
	
	AudioClip[] tracks;
	int currentPlayingTrackIndex = 0;
	bool isPlaying = false;
	bool loopAll = false;
	
	/// <summary>
	/// PlayCurrentTrack starts each track with oneShot true, so the AudioSource stops at the
	/// track's end and this frame check picks the next step. Example with 3 tracks: index 0 or 1
	/// advances by one; at index 2, AllTracks resets to 0, LastTrack replays track 2, and None
	/// stops and tells the manager.
	/// </summary>
	void Update()
	{		
		
		if (isPlaying && !audio.isPlaying)
		{
			OnTrackEnd(currentPlayingTrackIndex);
			
			if (currentPlayingTrackIndex != tracks.Length - 1)
			{
				currentPlayingTrackIndex++;
				PlayCurrentTrack();
			}
			else if (LoopingType == LoopType.AllTracks)
			{
				ResetTracks();
				PlayCurrentTrack();
			}
			else if (LoopingType == LoopType.LastTrack)
			{
				PlayCurrentTrack();
			}
			else if (LoopingType == LoopType.None)
			{			
				isPlaying = false;
				OnReachTracksEnd();
			}
		}
	}
	
	#endregion
	
	#region Callbacks
	void OnPlay(AudioClip track)
	{
	}
	
	void OnTrackEnd(int trackIndex)
	{
	}
	
	void OnReachTracksEnd()
	{
		if (SoundManager.instance)
		{
			SoundManager.instance.MusicPlayerEnded(this);
		}
	}
	#endregion
	
	#region Play Handling
	void Reset()
	{
		OnValidate();
	}
	
	protected override void OnValidate()
	{
		// Forces the Music channel and root so that PlaySound treats this player as music and
		// base.OnValidate clears the sound subcategories.
		Channel = SoundChannel.Music;
		RootCatagory = SoundData.CatagoryEnum.Music;		
		if (!playAutomatically)
		{
			oneShot = false;
			}
		base.OnValidate();
	}
	

	void PlayCurrentTrack()
	{
		audio.clip = tracks[currentPlayingTrackIndex];
		SoundManager.instance.PlaySound(this);
		OnPlay(audio.clip);
	}
	
	/// <summary>
	/// A one-shot call turns off looping before the track list is used. The index is not reset
	/// here, so ResetTracks must be called to start again from track 0.
	/// </summary>
	public override void Play(bool oneShot = true)
	{
			// Fetch track list from sound data
		tracks = SoundManager.instance.GetMusicAudioClipsFromSoundData(this);
		
		if (oneShot)
		{
			LoopingType = LoopType.None;
		}
		
			// If there are any clips, play the current one
		if (tracks.Length > 0)
		{
			isPlaying = true;
			PlayCurrentTrack();
			}
	}
	
	public override void StopSound()
	{
		base.StopSound();
		isPlaying = false;
	}
	
	public void ResetTracks()
	{
		currentPlayingTrackIndex = 0;
	}
	#endregion
}

[RequireComponent (typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	#region Initializers
	public SoundChannel Channel;
	public SoundData.CatagoryEnum RootCatagory;

	[ShowIfInt("RootCatagory", (int)SoundData.CatagoryEnum.Music)]
	public SoundData.Catagory_Music.CatagoryEnum MusicCatagory;
	[ShowIfInt("RootCatagory", (int)SoundData.CatagoryEnum.Sound)]
	public SoundData.Catagory_Sound.CatagoryEnum SoundCatagory;	
	[ShowIfInt("SoundCatagory", (int)SoundData.Catagory_Sound.CatagoryEnum.Cars)]
	public SoundData.Catagory_Cars.CatagoryEnum CarsCatagory;	
	[ShowIfInt("SoundCatagory", (int)SoundData.Catagory_Sound.CatagoryEnum.Derby)]
	public SoundData.Catagory_Derby.CatagoryEnum DerbyCatagory;	
	[ShowIfInt("SoundCatagory", (int)SoundData.Catagory_Sound.CatagoryEnum.Drag)]
	public SoundData.Catagory_Drag.CatagoryEnum DragCatagory;	
	[ShowIfInt("SoundCatagory", (int)SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX)]
	public SoundData.Catagory_EssentialSFX.CatagoryEnum EssentialSFXCatagory;
	[ShowIfInt("SoundCatagory", (int)SoundData.Catagory_Sound.CatagoryEnum.Garage)]
	public SoundData.Catagory_Garage.CatagoryEnum GarageCatagory;			

	[SerializeField]
	protected bool playAutomatically = false;

	[SerializeField, ShowIfBool("playAutomatically", true)]
	protected bool playOnEnabled = false;		
	
	[Tooltip("For 3d sound effects")]
	public float MinDistance = 10.0f;
	
	[Tooltip("For 3d sound effects")]
	public float MaxDistance = 50.0f;	
	
	[SerializeField, ShowIfBool("playAutomatically", true)]
	protected bool oneShot = true;

	#endregion
	
	#region Properties	
	public float Pitch
	{
		get
		{
			return audio.pitch;
		}
		set
		{
			// Clamps to -3..3; for example, 4.5 becomes 3.
			audio.pitch = Mathf.Clamp(value, -3.0f, 3.0f); 
		}
	}
	
	public float Volume
	{
		get
		{
			return audio.volume;
		}
		set
		{
			audio.volume = value;
		}
	}
	
	public bool IsPlaying 
	{ 
		get 
		{ 
			return audio.isPlaying; 
		} 
	}
	
	#endregion
	
	#region Start/Frame Update
	protected virtual void Start () 
	{
		UpdateAudioClip();
		
		if(playAutomatically && !playOnEnabled)
		Play(oneShot);
	}
	
	protected virtual void OnEnable()
	{
		if (playAutomatically && playOnEnabled) 
			Play(oneShot);
	}
	#endregion
	
	#region Set Source Properties
	protected virtual void OnValidate()
	{
		// Keeps 0 <= MinDistance <= MaxDistance: a MinDistance of -5 becomes 0, and a MaxDistance
		// of 5 with a MinDistance of 10 becomes 10.
		MinDistance = Mathf.Max(MinDistance, 0.0f);
		MaxDistance = Mathf.Max(MaxDistance, MinDistance);
		
		audio.minDistance = MinDistance;
		audio.maxDistance = MaxDistance;
		
		audio.playOnAwake = false;

		// A Music root clears SoundCatagory, and a cleared SoundCatagory then sets every group
		// entry to 'none', so sound lookups return null.
		if (RootCatagory == SoundData.CatagoryEnum.Music)
			SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.none;

		if (SoundCatagory == SoundData.Catagory_Sound.CatagoryEnum.none)
		{
			CarsCatagory = SoundData.Catagory_Cars.CatagoryEnum.none;
			DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.none;
			DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.none;
			EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.none;
			GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.none;
		}				
	}
	#endregion
	
	#region Play
	public void UpdateAudioClip()
	{
		audio.clip = SoundManager.instance.GetAudioClipFromSoundData(this);
	}
	
	public virtual void Play(bool oneShot = true)
	{
		audio.minDistance = MinDistance;
		audio.maxDistance = MaxDistance;
		
		// The clip is looked up again on every play, so array categories pick a new random variant
		// each time.
		UpdateAudioClip();
		SoundManager.instance.PlaySound(this, oneShot);
	}
	
	public virtual void StopSound()
	{
		if (audio)	
			audio.Stop();
	}
	#endregion
	
	#region Utilities
	public static SoundPlayer CreateSoundPlayerAtLocation(Vector3 location, float lifeSpan = 3.0f)
	{
		SoundPlayer player;
						
		GameObject soundObj = new GameObject("dynamic_soundplayer");
		soundObj.transform.position = location;				
		// AddComponent also adds the AudioSource that RequireComponent demands.
		player = soundObj.AddComponent<SoundPlayer>();
		
		// A lifeSpan of 0 or less leaves the object alive until it is destroyed elsewhere.
		if (lifeSpan > 0)
			Destroy(soundObj, lifeSpan);
		
		return player;
	}
	#endregion
}
