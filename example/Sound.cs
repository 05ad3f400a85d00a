using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The audio files that SoundData (Resources/CustomAssets/SoundData) names and their lengths
		// in seconds; nothing is heard. A name not listed here is a blank clip of 1 s.
		static readonly (string name, float length)[] AudioFiles =
		{
			("Music_MainMenu", 96f),
			("Music_Dragrace1", 64f),
			("Music_Dragrace2", 72f),
			("Music_Dragrace3", 58f),
			("Music_BattleArena1", 80f),
			("Music_BattleArena2", 88f),
			("Music_OceanAmbience", 30f),
			("Essential_SingleTap", 0.2f),
			("Essential_GenericNotification", 0.6f),
			("Garage_InstallingNewPart", 1.5f),
			("Garage_SelectingCarComponent", 0.4f),
			("Garage_GarageDoorOpen", 2.5f),
			("Derby_Explosion1", 2f),
			("Derby_Explosion2", 2.2f),
			("Derby_Explosion3", 1.8f),
			("Derby_PunchImpact1", 0.5f),
			("Derby_PunchImpact2", 0.6f),
			("Derby_PunchImpact3", 0.4f),
			("Drag_RaceFirstPlace", 2f),
		};

		// The sound objects of a scene that plays sound: the SoundManager first (sound players use
		// SoundManager.instance without a check) and the CommonUISoundEffects object with the
		// SoundPlayer it plays UI sounds on. Neither is kept across loads (no DontDestroyOnLoad;
		// the last one to wake is the instance), so each scene with sound holds its own: call this
		// at the start of the scene's builder. With a music category, the scene's music also plays
		// from its start (a "Music" player that repeats its last track).
		public static SoundManager AddSoundObjects(SoundData.Catagory_Music.CatagoryEnum music = SoundData.Catagory_Music.CatagoryEnum.none)
		{
			AudioClips();
			SoundManager manager = Add<SoundManager>("SoundManager");
			CommonUISoundEffects ui = Add<CommonUISoundEffects>("CommonUISoundEffects");
			Sound(ui.gameObject, SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX).EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.SingleTap;
			if (music != SoundData.Catagory_Music.CatagoryEnum.none)
				AddMusic("Music", music, MusicPlayer.LoopType.LastTrack, true);
			return manager;
		}

		// A music player as MusicPlayer.OnValidate leaves it in the scene: music channel and root
		// category, no sound category; looping (oneShot false) so its LoopingType applies.
		public static MusicPlayer AddMusic(string name, SoundData.Catagory_Music.CatagoryEnum category, MusicPlayer.LoopType looping, bool playAutomatically, GameObject parent = null)
		{
			MusicPlayer music = Add<MusicPlayer>(name, parent);
			music.Channel = SoundChannel.Music;
			music.RootCatagory = SoundData.CatagoryEnum.Music;
			music.MusicCatagory = category;
			music.LoopingType = looping;
			NoSoundCatagory(music);
			Set(music, "playAutomatically", playAutomatically);
			Set(music, "oneShot", false);
			return music;
		}

		// A sound effect player of that category (its clip picked by the caller's sub-category).
		static SoundPlayer Sound(GameObject owner, SoundData.Catagory_Sound.CatagoryEnum category)
		{
			SoundPlayer player = owner.AddComponent<SoundPlayer>();
			player.Channel = SoundChannel.Sound;
			player.SoundCatagory = category;
			return player;
		}

		// The sub-categories SoundPlayer.OnValidate sets to none when a player has no sound category.
		public static void NoSoundCatagory(SoundPlayer player)
		{
			player.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.none;
			player.CarsCatagory = SoundData.Catagory_Cars.CatagoryEnum.none;
			player.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.none;
			player.DragCatagory = SoundData.Catagory_Drag.CatagoryEnum.none;
			player.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.none;
			player.GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.none;
		}

		// The audio files in the asset table, made once a world (assets outlive scenes), before
		// SoundData is first read.
		static void AudioClips()
		{
			if (EngineHost.FindAsset(AudioFiles[0].name, typeof(AudioClip)) != null)
				return;
			foreach ((string name, float length) file in AudioFiles)
			{
				AudioClip clip = new AudioClip();
				clip.name = file.name;
				EngineHost.Fill(clip, "{\"length\": " + file.length.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");
				EngineHost.RegisterAsset(file.name, clip);
			}
		}
	}
}
