/*
 * Drives the shared menu, settings, sound players, alerts and notification banners the way a
 * player would. Most tests start with Harness.launchAtStart, send typed tap and key commands
 * through Harness.run, then read scene names, singleton model fields, audio sources and found
 * objects. The static properties look everything up again on each access, so they still point at
 * live objects after the relaunches and scene loads inside one test. Harness.run also fails the
 * test if any exception was logged, so every command step checks for errors.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Global.SoundScript;

namespace Tests
{
	/// <summary>The menu, settings, sound, alerts and notifications.</summary>
	public class GlobalTests
	{
		/// <summary>
		/// Read on each access rather than cached, so it follows loads such as main back to start.
		/// </summary>
		private static string scene { get { return SceneManager.GetActiveScene().name; } }
		private static Global.Model model { get { return Global.Model.getInstance(); } }
		private static Global.Controller controller { get { return Global.Controller.getInstance(); } }
		/// <summary>
		/// Found by name each time, so a relaunch or scene load cannot leave a stale AudioSource
		/// here.
		/// </summary>
		private static AudioSource music { get { return Harness.find("SoundMusicPlayer").GetComponent<AudioSource>(); } }

		/// <summary>
		/// Clip names of the sources under the named player that are playing right now, in
		/// hierarchy order; stopped or finished sources are left out, and tests compare the lists
		/// in order.
		/// </summary>
		private static List<string> playing(string player)
		{
			return Harness.find(player).GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToList();
		}

		[Fact]
		public void menuInALevelRestartsQuitsOrClosesAndPausesMeanwhile()
		{
			Harness.launchAtStart();
			Player.openLevel(1);
			// One draw first, so the stock count shows the menu kept level state (19) and that a
			// restart reset it (20).
			Harness.run("tap StockPile", "tap MenuButton");
			// An open menu pauses the game by setting timeScale to 0; closing it sets timeScale
			// back to 1.
			Assert.Equal(0f, Time.timeScale);
			Assert.Null(Harness.find("ReplayTutorialButton"));
			Assert.Equal("Restart Level", Harness.text("RestartButton"));
			Harness.run("tap ClearButton");
			Assert.Equal(1f, Time.timeScale);
			// Escape closes the menu the same way the clear button does.
			Harness.run("tap MenuButton", "key escape");
			Assert.Null(Harness.find("MenuAlertContainer2(Clone)"));
			// Twenty stock cards minus the one draw; closing the menu kept the level as it was.
			Assert.Equal(19, model.stockCardsRemaining);

			// A restart reloads the main scene with a full stock and the game running again.
			Harness.run("tap MenuButton", "tap RestartButton");
			Assert.Equal("main", scene);
			Assert.Equal(20, model.stockCardsRemaining);
			Assert.Equal(1f, Time.timeScale);
			Harness.run("tap MenuButton", "tap QuitButton");
			Assert.Equal("start", scene);
		}

		[Fact]
		public void menuOutsideALevelShowsHelpCreditsSettingsAndReplaysTheTutorial()
		{
			Harness.launchAtStart();
			// Outside a level the menu offers the tutorial replay instead of restart and quit.
			Harness.run("tap MenuButton");
			Assert.Null(Harness.find("QuitButton"));
			Assert.Null(Harness.find("RestartButton"));
			Assert.True(Harness.find("ReplayTutorialButton"));

			Harness.run("tap HowToButton");
			Assert.StartsWith("How to Play", Harness.text("TextMessage"));
			Harness.run("tap ClearButton", "tap MenuButton", "tap CreditsButton");
			Assert.StartsWith("Credits", Harness.text("TextMessage"));
			// Get Coins closes the menu, as the next assert shows.
			Harness.run("tap ClearButton", "tap MenuButton", "tap GetCoinsButton");
			Assert.Null(Harness.find("MenuAlertContainer2(Clone)"));
			Harness.run("tap MenuButton", "tap FacebookButton");
			// Opening the page can only be observed as a logged OpenURL line, which Harness
			// collects from Unity's log callback.
			Assert.Contains("OpenURL: https://www.facebook.com/examplegamepage/", Harness.logs);
			// Settings takes the menu's place: its container is gone while the settings alert is
			// up.
			Harness.run("tap SettingsButton");
			Assert.True(Harness.find("SettingsAlertContainer(Clone)"));
			Assert.Null(Harness.find("MenuAlertContainer2(Clone)"));
			Harness.run("tap ClearButton", "tap MenuButton", "tap ReplayTutorialButton");
			Assert.Equal("tutorial", scene);
		}

		[Fact]
		public void settingsTogglesAreSavedAndStopOrStartTheMusic()
		{
			Harness.launchAtStart();
			Harness.run("tap MenuButton", "tap SettingsButton");
			// The settings alert outside a level has no notifications toggle.
			Assert.Null(Harness.find("NotificationsToggle"));
			// Launch leaves sound on, so one tap sets hasSound to 0.
			Harness.run("tap SoundToggle");
			Assert.Equal(0, model.hasSound);
			Harness.run("tap MusicToggle");
			Assert.False(music.isPlaying);
			// logs[^1] is the most recent log line, written when the music stops or starts.
			Assert.Equal("sound stopped: theme", Harness.logs[^1]);
			Harness.run("tap MusicToggle");
			Assert.True(music.isPlaying);
			Assert.Equal("sound: theme", Harness.logs[^1]);
			// A third tap leaves music off, which the saved hasMusic value of 0 below confirms.
			Harness.run("tap MusicToggle", "key escape");
			Assert.Null(Harness.find("SettingsAlertContainer(Clone)"));

			PlayerPrefs.folder = Harness.prefsFolder;
			// Reading PlayerPrefs directly shows that the toggles were written to disk and were
			// not only held in the model.
			Assert.Equal(0, PlayerPrefs.GetInt("hasSound"));
			Assert.Equal(0, PlayerPrefs.GetInt("hasMusic"));
			Harness.run("tap MenuButton", "tap SettingsButton");
			// The reopened settings alert sets its toggle from the saved value.
			Assert.False(Harness.find("SoundToggle").GetComponent<Toggle>().isOn);
			Assert.Equal(0, model.hasSound);
			// With both off, entering a level plays no effects and no theme.
			Harness.run("tap GridSquare1", "tap PlayButton");
			Assert.Empty(playing("SoundEffectPlayer"));
			Assert.False(music.isPlaying);
		}

		[Fact]
		public void soundPlaysAtMostFiveEffectsAtOnceNotesAndMusicGatedByTheSettings()
		{
			// settle false means no frame has run yet, so the effect player shows only this one
			// call.
			Harness.launch(settle: false);
			controller.playSoundEffect(SoundEffect.thud);
			Assert.Equal(new[] { "thud" }, playing("SoundEffectPlayer"));

			Harness.launchAtStart();
			// After a second the launch's startup sound is no longer playing, so the list below
			// holds only these calls' clips.
			Engine.runFor(1f);
			foreach (SoundEffect e in new[] { SoundEffect.levelComplete, SoundEffect.salvage, SoundEffect.undo, SoundEffect.menu, SoundEffect.slide, SoundEffect.cardSwoosh })
			{
				controller.playSoundEffect(e);
			}
			// Six effects were asked for but only five are playing; the sixth, cardSwoosh, is
			// dropped. Clip names differ from the effect names (menu plays sweet1).
			Assert.Equal(new[] { "complete", "salvage", "undo", "sweet1", "whoosh" }, playing("SoundEffectPlayer"));
			controller.playSoundNote(2);
			// Note 2 plays the clip named 3.
			Assert.Equal(new[] { "3" }, playing("SoundNotePlayer"));
			controller.stopSoundAllMusic();
			Assert.False(music.isPlaying);
			controller.playSoundMusic();
			Assert.Equal("theme", music.clip.name);
			Assert.True(music.isPlaying);

			Engine.runFor(1f);
			// Each toggle flips the current setting, so both sounds and music go from on to off
			// here, and every play call below then does nothing.
			model.toggleSound();
			model.toggleMusic();
			controller.stopSoundAllMusic();
			controller.playSoundEffect(SoundEffect.thud);
			controller.playSoundNote(0);
			controller.playSoundMusic();
			Assert.Empty(playing("SoundEffectPlayer"));
			Assert.Empty(playing("SoundNotePlayer"));
			Assert.False(music.isPlaying);
		}

		[Fact]
		public void alertsCallBackAndCloseAndBannersShowAtTheTopOrBottomThenGo()
		{
			Harness.launchAtStart();
			List<string> results = new List<string>();
			controller.showGenericAlert("First", null);
			// Two alerts in the same frame: after one frame only one AlertGeneric exists, and it
			// shows the later message.
			controller.showGenericAlert("Hello", t => results.Add("generic " + t));
			Engine.runFrame();
			Assert.Single(Harness.find("AlertCanvas").GetComponentsInChildren<Global.AlertGeneric>());
			Assert.Equal("Hello", Harness.text("TextMessage"));
			// A generic alert darkens the screen to alpha 0.7; closing it brings alpha back to 0.
			Assert.Equal(0.7f, Harness.find("DarkenPanel").GetComponent<Image>().color.a);
			Harness.run("tap ClearButton");
			// The callback receives "clear" when the clear button closes the alert.
			Assert.Equal(new[] { "generic clear" }, results);
			Assert.Null(Harness.find("GenericAlertContainer(Clone)"));
			Assert.Equal(0f, Harness.find("DarkenPanel").GetComponent<Image>().color.a);

			// Fox tutorial alert 1 shows nothing on the start screen.
			controller.showFoxTutorialAlert(1);
			Engine.runFrame();
			Assert.Null(Harness.find("FoxAlertContainer2(Clone)"));
			controller.showFoxTutorialSceneAlert(0, t => results.Add("fox " + t));
			Engine.runFor(0.5f);
			// The scene variant shows its message without darkening, and its clear button is
			// tweened.
			Assert.StartsWith("Hi, I'm Fox!", Harness.text("TextMessage"));
			Assert.Equal(0f, Harness.find("DarkenPanel").GetComponent<Image>().color.a);
			Assert.NotNull(DOTween.TweensByTarget(Harness.find("ClearButton").transform));
			Harness.run("tap ClearButton");
			// Index 1, since index 0 holds the generic alert's result.
			Assert.Equal("fox clear", results[1]);

			controller.showRateMe();
			Harness.run("tap NoButton");
			// Declining leaves hasReviewed at 0.
			Assert.Equal(0, model.hasReviewed);
			Assert.Null(Harness.find("RateMeAlertContainer(Clone)"));

			controller.showNotification("Top", true);
			// A red banner raised through the event manager with false sits low on the screen
			// (anchorMin.y 0.265); the plain banner raised with true sits near the top
			// (anchorMax.y 0.93).
			EventManager.getInstance().triggerEvent(Global.GlobalEvent.SHOW_RED_NOTIFICATION, "Bottom", false);
			Engine.runFor(0.5f);
			RectTransform top = (RectTransform)Harness.find("NotificationPopup(Clone)").transform;
			RectTransform bottom = (RectTransform)Harness.find("NotificationPopupRed(Clone)").transform;
			Assert.Equal("Top", top.GetComponentInChildren<Text>().text);
			Assert.Equal(0.93f, top.anchorMax.y);
			Assert.Equal(0.265f, bottom.anchorMin.y);
			// Half a second in, the top banner has slid to y -3 and the red one is fully opaque.
			Assert.Equal(-3f, top.anchoredPosition.y);
			Assert.Equal(1f, bottom.GetComponent<Image>().color.a);
			Engine.runFor(2f);
			// Unity's bool conversion is false for a destroyed object, so two seconds later both
			// banners are gone.
			Assert.False(top);
			Assert.False(bottom);
		}
	}
}
