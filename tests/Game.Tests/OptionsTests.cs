/*
 * Checks the garage options table. Each test opens the garage, pans to the table with OpenOptions,
 * taps a flag and reads back the results. It checks the flag's label from FlagLabel, the MetaGame
 * setting, the saved PlayerPrefs key and the logged option event. Language, sound and music
 * choices are written to prefs, so a later garage load in the same GameRun keeps them.
 */
using ArabicSupport;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class OptionsTests
	{
		// The garage at the options table.
		static void OpenOptions(GameRun run)
		{
			run.OpenGarage();
			TapAndWait("OptionsHotspot");
			Assert.Equal(CameraLocations.Options, GarageManager.instance.CurrentLocation);
		}

		static string FlagLabel(string flag)
		{
			// Reads the text that the flag's OptionItemTouchHandler shows, for example "Sound :
			// On".
			return Player.Find(flag).GetComponent<OptionItemTouchHandler>().OptionLabel.text;
		}

		[Fact]
		public void SoundAndMusicFlagsTurnTheirChannelOffAndOn()
		{
			using (GameRun run = new GameRun())
			{
				OpenOptions(run);
				Assert.Equal("Sound : On", FlagLabel("SoundFlag"));
				AudioSource music = Player.Find("Music").GetComponent<AudioSource>();
				Assert.False(music.mute);

				// The flag's tap sound starts, then turning the effects off stops it.
				TapAndWait("SoundFlag", 0);
				Assert.False(MetaGame.instance.SoundOutput);
				Assert.Equal(0, PlayerPrefs.GetInt("Sound_soundoutput"));
				Assert.Contains("Player:Option:SFX:0", GA.LoggedEvents);
				Assert.Equal("Sound : Off", FlagLabel("SoundFlag"));
				// Turning effects off also stops the UI click sound that the tap itself started.
				Assert.False(Player.Find("CommonUISoundEffects").GetComponent<SoundPlayer>().IsPlaying);

				TapAndWait("MusicFlag", 0);
				// Music off mutes the source but keeps it playing, so it can resume in step when
				// unmuted.
				Assert.True(music.mute);
				Assert.True(music.isPlaying);
				Assert.Equal(0, PlayerPrefs.GetInt("Sound_musicoutput"));
				Assert.Equal("Music : Off", FlagLabel("MusicFlag"));

				// Tapping each flag again turns its channel back on and writes 1 to its pref.
				TapAndWait("SoundFlag", 0);
				TapAndWait("MusicFlag", 0);
				Assert.True(MetaGame.instance.SoundOutput);
				Assert.False(music.mute);
				Assert.Equal(1, PlayerPrefs.GetInt("Sound_soundoutput"));
				Assert.Equal(1, PlayerPrefs.GetInt("Sound_musicoutput"));
				Assert.Contains("Player:Option:Music:1", GA.LoggedEvents);
				Assert.Equal("Sound : On", FlagLabel("SoundFlag"));
			}
		}

		// Every LanguageChanged listener follows: the flags, the sign's labels (LabelLanguageSwitcher)
		// and their sides (ArabicFlip), the fonts, the achievements poster's rows; the next launch
		// starts in Arabic.
		[Fact]
		public void LanguageFlagSwitchesEveryLabelToArabicAndBack()
		{
			using (GameRun run = new GameRun())
			{
				OpenOptions(run);
				tk2dTextMesh title = TextMesh("OptionsTitle"), hint = TextMesh("OptionsHint");
				Vector3 titleAt = title.transform.position, hintAt = hint.transform.position;
				Assert.Equal("Options", title.text);

				TapAndWait("LanguageFlag", 0);
				// A language index of 1 is Arabic; it is saved under "Language_".
				Assert.Equal(1, MetaGame.instance.LanguageSelected);
				Assert.Equal(1, PlayerPrefs.GetInt("Language_"));
				Assert.Contains("Player:Option:Language:1", GA.LoggedEvents);
				Assert.Equal(ArabicFixer.Fix("الخيارات"), title.text);
				Assert.Equal(ArabicFixer.Fix("العربية") + " : " + ArabicFixer.Fix("اللغة"), FlagLabel("LanguageFlag"));
				Assert.Equal(ArabicFixer.Fix("تشغيل") + " : " + ArabicFixer.Fix("الصوت"), FlagLabel("SoundFlag"));
				Assert.Equal(GameInfo.Instance.ArabicFont, title.font);
				// The title and hint trade places, and their anchors switch to the opposite sides.
				Assert.Equal(hintAt, title.transform.position);
				Assert.Equal(titleAt, hint.transform.position);
				Assert.Equal(TextAnchor.MiddleLeft, title.anchor);
				Assert.Equal(TextAnchor.MiddleRight, hint.anchor);
				AchievementItem row = Player.Find("AchievementsPoster").GetComponent<AchievementsMenuLayout>().Content.transform.GetChild(0).GetComponent<AchievementItem>();
				// The achievement row's text is rebuilt from the Arabic format string with its
				// count of 10.
				Assert.Equal(string.Format(ArabicFixer.Fix("استخدم التعزيز {0} مرات"), 10), row.Description.text);

				// After the garage reloads, the title is still Arabic because the choice was read
				// back from prefs.
				run.OpenGarage();
				Assert.Equal(ArabicFixer.Fix("الخيارات"), Text("OptionsTitle"));
				TapAndWait("OptionsHotspot");
				TapAndWait("LanguageFlag", 0);
				Assert.Equal(0, PlayerPrefs.GetInt("Language_"));
				Assert.Equal("Options", Text("OptionsTitle"));
				Assert.Equal("Language : English", FlagLabel("LanguageFlag"));
				// Switching back to English also restores the English font.
				Assert.Equal(GameInfo.Instance.EnglishFont, TextMesh("OptionsTitle").font);
			}
		}

		// A label pair whose ArabicFlip is on the left label (the other starts on the right): in
		// Arabic the two swap sides and mirror their anchors; back in English both are as laid out.
		[Fact]
		public void ArabicFlipMirrorsTheAnchorsInArabicOnly()
		{
			using (GameRun run = new GameRun())
			{
				OpenOptions(run);
				// Scenes.Add makes two fresh text meshes; the ArabicFlip on the left one is linked
				// to the right one.
				tk2dTextMesh left = Scenes.Add<tk2dTextMesh>("Left"), right = Scenes.Add<tk2dTextMesh>("Right");
				left.transform.position = new Vector3(-1, 0, 0);
				left.anchor = TextAnchor.MiddleRight;
				right.transform.position = new Vector3(1, 0, 0);
				right.anchor = TextAnchor.MiddleLeft;
				left.gameObject.AddComponent<ArabicFlip>().flipWith = right.gameObject;
				// One frame runs so the new ArabicFlip is active before the language changes.
				EngineHost.Frame();

				TapAndWait("LanguageFlag", 0);
				// Left moves from −1 to 1 and right from 1 to −1 on X.
				Assert.Equal(new[] { 1f, -1f }, new[] { left.transform.position.x, right.transform.position.x });
				Assert.Equal(new[] { TextAnchor.MiddleLeft, TextAnchor.MiddleRight }, new[] { left.anchor, right.anchor });
				TapAndWait("LanguageFlag", 0);
				Assert.Equal(new[] { -1f, 1f }, new[] { left.transform.position.x, right.transform.position.x });
				Assert.Equal(new[] { TextAnchor.MiddleRight, TextAnchor.MiddleLeft }, new[] { left.anchor, right.anchor });
			}
		}

		[Fact]
		public void SocialFlagLogsInToFacebookAndOut()
		{
			using (GameRun run = new GameRun())
			{
				OpenOptions(run);
				Assert.Equal("Log in with Facebook", FlagLabel("SocialFlag"));

				TapAndWait("SocialFlag", 0);
				Assert.True(FB.IsLoggedIn);
				Assert.Equal(1, PlayerPrefs.GetInt("Options_FacebookLoggedIn"));
				Assert.Equal(1, PlayerPrefs.GetInt("FacebookLoggedIn"));
				Assert.Equal("Log out of Facebook", FlagLabel("SocialFlag"));

				TapAndWait("SocialFlag", 0);
				Assert.False(FB.IsLoggedIn);
				Assert.Equal(0, PlayerPrefs.GetInt("Options_FacebookLoggedIn"));
				// Reading with a default of −1 and getting 0 shows the key was written as 0 on
				// logout, not deleted.
				Assert.Equal(0, PlayerPrefs.GetInt("FacebookLoggedIn", -1));
				Assert.Equal("Log in with Facebook", FlagLabel("SocialFlag"));
			}
		}
	}
}
