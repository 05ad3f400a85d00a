/*
 * Checks SoundPlayer and MusicPlayer on a scene-less run that holds only the sound objects.
 * SoundRun prepares that run, and Effect adds an effect player on the Sound channel with a chosen
 * category. WaitForTrackEnd advances time across the end of the current music clip. The tests
 * switch MetaGame's SoundOutput and MusicOutput and check which clip is loaded, whether it plays
 * and whether it is muted. A final test boots a race to check engine pitch and the barrel
 * explosion sound.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests
	{
		// A new run with a scene's sound objects (SoundManager, CommonUISoundEffects) and no scene.
		static void SoundRun(GameRun run)
		{
			// Loads the run's prefs file before the sound objects are added, so they start with
			// the saved settings.
			Player.NewRun(run.PrefsFile);
			Scenes.AddSoundObjects();
			EngineHost.Frame();
		}

		static SoundPlayer Effect(string name, SoundData.Catagory_Sound.CatagoryEnum category)
		{
			SoundPlayer player = Scenes.Add<SoundPlayer>(name);
			player.Channel = SoundChannel.Sound;
			player.RootCatagory = SoundData.CatagoryEnum.Sound;
			player.SoundCatagory = category;
			return player;
		}

		// Runs frames until the playing track's clip has run out, and a little more; the track
		// plays on until just before its end.
		static void WaitForTrackEnd(MusicPlayer music)
		{
			AudioClip track = music.audio.clip;
			// WaitForTrackEnd times from its call, so it must be called just as a track starts.
			// With a 60 s clip it waits 59.5 s, finds the same clip still playing, then waits 0.6
			// s more to 60.1 s.
			EngineHost.Wait(track.length - 0.5f);
			Assert.Same(track, music.audio.clip);
			Assert.True(music.IsPlaying);
			EngineHost.Wait(0.6f);
		}

		[Fact]
		public void SoundPlayerIsSilentWithSoundOffAndPlaysWithItOn()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				SoundPlayer go = Effect("DragGo", SoundData.Catagory_Sound.CatagoryEnum.Drag);
				go.DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.DragGo;
				EngineHost.Frame();

				MetaGame.instance.SoundOutput = false;
				// With sound off, Play does nothing.
				go.Play(true);
				Assert.False(go.IsPlaying);

				MetaGame.instance.SoundOutput = true;
				go.Play(true);
				Assert.True(go.IsPlaying);
				Assert.Equal("Drag_Go", go.audio.clip.name);
				// Waiting the clip's length plus 0.1 s shows a one-shot effect stops by itself.
				EngineHost.Wait(go.audio.clip.length + 0.1f);
				Assert.False(go.IsPlaying);

				go.Play(true);
				// Turning sound off stops an effect that is already playing, at once.
				MetaGame.instance.SoundOutput = false;
				Assert.False(go.IsPlaying);
			}
		}

		[Fact]
		public void MusicPlaysMutedWhileMusicIsOff()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				MetaGame.instance.MusicOutput = false;
				// Music is turned off before the player is created, so it starts playing already
				// muted.
				MusicPlayer music = Scenes.AddMusic("Music", SoundData.Catagory_Music.CatagoryEnum.MainMenuMusic, MusicPlayer.LoopType.LastTrack, true);
				EngineHost.Frame();
				Assert.True(music.IsPlaying);
				Assert.Equal("Music_MainMenu", music.audio.clip.name);
				Assert.True(music.audio.mute);

				MetaGame.instance.MusicOutput = true;
				// Turning music back on unmutes at once, without waiting for a frame.
				Assert.False(music.audio.mute);
			}
		}

		[Fact]
		public void AllTracksPlaysTheListInOrderAndStartsAgain()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				MusicPlayer music = Scenes.AddMusic("Music", SoundData.Catagory_Music.CatagoryEnum.DragraceTheme, MusicPlayer.LoopType.AllTracks, false);
				EngineHost.Frame();
				music.Play(false);

				List<string> heard = new List<string> { music.audio.clip.name };
				for (int i = 0; i < 3; i++)
				{
					WaitForTrackEnd(music);
					heard.Add(music.audio.clip.name);
					Assert.True(music.IsPlaying);
				}
				// After the third track ends, AllTracks wraps back to the first.
				Assert.Equal(new[] { "Music_Dragrace1", "Music_Dragrace2", "Music_Dragrace3", "Music_Dragrace1" }, heard);
			}
		}

		[Fact]
		public void LastTrackRepeatsTheLastTrack()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				MusicPlayer music = Scenes.AddMusic("Music", SoundData.Catagory_Music.CatagoryEnum.BattleArenaTheme, MusicPlayer.LoopType.LastTrack, false);
				EngineHost.Frame();
				music.Play(false);

				WaitForTrackEnd(music);
				// After the first track ends the second one starts, and LastTrack keeps repeating
				// it.
				Assert.Equal("Music_BattleArena2", music.audio.clip.name);
				WaitForTrackEnd(music);
				Assert.Equal("Music_BattleArena2", music.audio.clip.name);
				Assert.True(music.IsPlaying);
			}
		}

		[Fact]
		public void OneShotMusicStopsAfterTheLastTrack()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				MusicPlayer music = Scenes.AddMusic("Music", SoundData.Catagory_Music.CatagoryEnum.DragraceTheme, MusicPlayer.LoopType.AllTracks, false);
				EngineHost.Frame();
				// Play(true) switches the looping type to None, whatever type it was created with.
				music.Play(true);
				Assert.Equal(MusicPlayer.LoopType.None, music.LoopingType);

				for (int i = 0; i < 3; i++)
					WaitForTrackEnd(music);
				Assert.Equal("Music_Dragrace3", music.audio.clip.name);
				// The player stops on the third track, and a second later it still has not
				// restarted.
				Assert.False(music.IsPlaying);
				EngineHost.Wait(1);
				Assert.False(music.IsPlaying);
			}
		}

		[Fact]
		public void RandomPicksStayWithinTheCategory()
		{
			using (GameRun run = new GameRun())
			{
				SoundRun(run);
				SoundPlayer explosion = Effect("Explosion", SoundData.Catagory_Sound.CatagoryEnum.Derby);
				explosion.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.Explosion;
				SoundPlayer punch = Effect("PunchImpact", SoundData.Catagory_Sound.CatagoryEnum.Derby);
				punch.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.PunchImpact;
				EngineHost.Frame();

				HashSet<AudioClip> explosions = new HashSet<AudioClip>(), punches = new HashSet<AudioClip>();
				// Thirty plays of each are enough for the random pick to use more than one clip
				// from its list.
				for (int i = 0; i < 30; i++)
				{
					explosion.Play(true);
					explosions.Add(explosion.audio.clip);
					punch.Play(true);
					punches.Add(punch.audio.clip);
				}
				// Each clip played must come from its own category's list, so picks never cross
				// categories.
				Assert.Subset(new HashSet<AudioClip>(SoundData.instance.Sound.Derby.Explosion), explosions);
				Assert.Subset(new HashSet<AudioClip>(SoundData.instance.Sound.Derby.PunchImpact), punches);
				Assert.True(explosions.Count > 1);
				Assert.True(punches.Count > 1);
			}
		}

		// In a race the player's engine (body 1, the Beast) loops the Beast's rev clip at its lowest
		// pitch, and the pitch climbs as the paddle speeds the car up.
		[Fact]
		public void EnginePitchFollowsTheCarsRevData()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				// These prefs are set before Boot so the race loads with body 1 on the player's
				// car.
				PlayerPrefs.SetInt("Garage_CompletedRace", 3);
				PlayerPrefs.SetInt("GCC_body", 1);
				EngineHost.Boot(3);
				EngineHost.Frames(2);
				SoundData.Catagory_Cars.RevSoundData beast = SoundData.instance.Sound.Cars.BeastRev;
				AudioSource engine = SceneManager.instance.PlayerCar.GetComponentInChildren<C_BodyComponent>().audio;
				Assert.Same(beast.Clip, engine.clip);
				Assert.True(engine.loop);
				Assert.Equal(beast.MinSpeedPitch, engine.pitch, 3);

				EngineHost.Wait(5.5f);
				Assert.True(Player.Hold("PaddleBTN", 2));
				// After holding the paddle for 2 s, the pitch has risen by at least 0.2 above the
				// minimum and stays within the clip's range.
				Assert.InRange(engine.pitch, beast.MinSpeedPitch + 0.2f, beast.MaxSpeedPitch);

				// A barrel that goes off plays one of the Explosion clips.
				ExplosiveScript barrel = Player.Find("Barrel").GetComponent<ExplosiveScript>();
				// Detonate is called with the player's car, so the explosion sound plays without
				// waiting for the fuse.
				barrel.Detonate(SceneManager.instance.PlayerCar.GetComponent<CarInfo>());
				Assert.True(barrel.audio.isPlaying && SoundData.instance.Sound.Derby.Explosion.Contains(barrel.audio.clip));
			}
		}
	}
}
