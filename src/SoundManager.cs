/*
 * Tracks which sound and music players are playing and applies the global sound and music toggles
 * to them. Players call PlaySound, which starts their AudioSource and records them, and Update
 * prunes the two lists each frame. The class also forwards clip lookups to the SoundData asset, so
 * a scene instance must exist before any SoundPlayer plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
	#region Frame Update/Init
	public static SoundManager instance;

	SoundChannel soundChannel;
	SoundData soundData;

	List <SoundPlayer> playedSounds = new List<SoundPlayer>();
	List <MusicPlayer> playedMusic = new List<MusicPlayer>();
		
	void Awake()
	{
		instance = this;
		soundData = SoundData.instance;
	}
	
	void OnEnable()
	{
		instance = this;
		soundData = SoundData.instance;
	}
	#endregion
	
	void Update()
	{
		// Walks backwards so RemoveAt does not shift entries not yet visited. Sounds drop out once
		// stopped, but music is removed only when destroyed or through MusicPlayerEnded, so it
		// stays listed between tracks.
		for (int i = playedSounds.Count-1 ; i >= 0; i--)
		{
			if (playedSounds[i] == null || playedSounds[i].audio.isPlaying == false)
			{
				playedSounds.RemoveAt(i);			
			}
		}
		
		for (int i = playedMusic.Count-1 ; i >= 0; i--)
		{
			if (playedMusic[i] == null)
			{
				playedMusic.RemoveAt(i);			
			}
		}
	}
	
	public void PlaySound(SoundPlayer player, bool oneShot = true)
	{				
		// Music always plays; sound effects start only while the global sound setting is on.
		if (player.Channel == SoundChannel.Music || (player.Channel == SoundChannel.Sound && MetaGame.instance.SoundOutput)) 
		{			
			if (player.audio.clip != null)
			{
				if (oneShot)
				{
					player.audio.loop = false;				
					player.audio.Play();			
				}
				else
				{
					player.audio.loop = true;
					player.audio.Play();
				}
				
				if (player.Channel == SoundChannel.Music)
				{
					MusicPlayer music = player as MusicPlayer;

					// Remove and then Add keeps a player listed once, moved to the end.
					playedMusic.Remove(music);
					playedMusic.Add(music);
				}
				else 
				{	
					playedSounds.Remove(player);
					playedSounds.Add(player);
				}
				
				if (player.Channel == SoundChannel.Music)
				{
					// Music is muted rather than skipped, so OnMusicChannelToggle can unmute it
					// mid-track.
					player.audio.mute = !MetaGame.instance.MusicOutput;
				}
			}
		}
	}
	
	public void MusicPlayerEnded(MusicPlayer player)
	{
		playedMusic.Remove(player);
	}
	
	public AudioClip GetAudioClipFromSoundData(SoundPlayer whichPlayer)
	{
		return soundData.GetAudioClipFromSoundPlayer(whichPlayer);
	}
	
	public AudioClip[] GetMusicAudioClipsFromSoundData(MusicPlayer musicPlayer)
	{
		return soundData.GetMusicAudioClipsFromSoundData(musicPlayer);
	}
	
	public void OnMusicChannelToggle(bool isOn)
	{
		foreach (MusicPlayer player in playedMusic)
		{
			if (player != null)			
				player.audio.mute = !isOn;
		}
	}
		
	public void OnSoundChannelToggle(bool isOn)
	{
		// Turning sound on leaves earlier sounds alone; turning it off stops and forgets every
		// listed sound.
		if (!isOn)
		{
			foreach (SoundPlayer player in playedSounds)
			{
				if (player != null)			
					player.StopSound();
			}
			
			playedSounds.Clear();
		}
	}
}
