/*
 * Covers what a launch opens and what the start screen does. That includes tutorial routing,
 * session counting, square sprites drawn from the save state, swiping between the two grids, timed
 * hints, the level start alert, debug buttons and the guided tutorial. Several tests write
 * PlayerPrefs and then relaunch with Harness.launch(Harness.prefsFolder). Reusing the folder lets
 * the second launch read what the first one saved. Where a test changes Application.platform, it
 * sets it back in a finally block so later tests see the default.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Launch, the start screen, swipes, a level's start alert, debug tools, the tutorial.</summary>
	public class LaunchTests
	{
		private static string scene { get { return SceneManager.GetActiveScene().name; } }
		private static Global.Model model { get { return Global.Model.getInstance(); } }

		/// <summary>
		/// The sprite name holds the square's difficulty and whether it is finished, e.g.
		/// diff1empty against diff1fill.
		/// </summary>
		private static string squareSprite(int n)
		{
			return Harness.find("GridSquare" + n).GetComponent<SpriteRenderer>().sprite.name;
		}

		[Fact]
		public void firstLaunchOpensTheTutorialAndALaterOneTheStartScreen()
		{
			// With no tutorialShown flag, a launch goes to the tutorial, which has no global
			// canvas.
			Harness.launch();
			Assert.Equal("tutorial", scene);
			Assert.StartsWith("Hi There!", Harness.text("TextMessage"));
			Assert.False(Harness.find("GlobalCanvas"));
			Assert.Equal(1, PlayerPrefs.GetInt("sessionCount"));

			PlayerPrefs.SetInt("tutorialShown", 1);
			PlayerPrefs.Save();
			// The same folder is reused, so this launch reads the flag and increments sessionCount
			// from 1 to 2.
			Harness.launch(Harness.prefsFolder);
			Assert.Equal("start", scene);
			Assert.Equal(2, model.grids.Count);
			// Two grids of 40 levels each, 80 in total.
			Assert.All(model.grids, g => Assert.Equal(40, g.levels.Count));
			Assert.Equal(2, PlayerPrefs.GetInt("sessionCount"));
		}

		[Fact]
		public void tutorialTakesElevenGuidedTapsThenOpensTheStartScreen()
		{
			Harness.launch();
			// Two clears pass the opening messages before the first objective.
			Harness.run("tap ClearButton", "tap ClearButton");
			Assert.StartsWith("We'll remove the cards", Harness.text("ObjectiveText"));

			Harness.run("tap Card02");
			// A card tapped out of order stays on the board.
			Assert.True(Harness.find("Card02"));

			// Guided taps: cards 1 to 3, one stock draw, then cards 4 to 10, which is 3 + 1 + 7 =
			// 11 taps.
			Harness.run("tap Card01", "tap Card02", "tap Card03", "tap StockPile01");
			Assert.Equal("tut_qc", Harness.find("ActiveCard").GetComponent<Image>().sprite.name);
			Assert.Equal("tut_ac", Harness.find("Card05").GetComponent<Image>().sprite.name);
			Harness.run("tap Card04", "tap Card05", "tap Card06", "tap Card07", "tap Card08", "tap Card09", "tap Card10");
			Assert.Equal("tut_kd", Harness.find("ActiveCard").GetComponent<Image>().sprite.name);
			Assert.StartsWith("Well done", Harness.text("TextMessage"));
			// Finishing the tutorial sets tutorialShown to 1.
			Assert.Equal(1, model.tutorialShown);

			Harness.run("tap ClearButton");
			Assert.Equal("start", scene);
			Assert.True(Harness.find("MenuButton"));
			// All 40 squares of the first grid exist; a missing one would count as false.
			Assert.Equal(40, Enumerable.Range(1, 40).Count(i => Harness.find("GridSquare" + i)));
		}

		[Fact]
		public void tutorialRestartButtonStartsItAgain()
		{
			Harness.launch();
			// Restarting partway through the tutorial loads it again from its first card and first
			// message.
			Harness.run("tap ClearButton", "tap ClearButton", "tap Card01", "tap RestartButton");
			Assert.Equal("tutorial", scene);
			Assert.True(Harness.find("Card01"));
			Assert.StartsWith("Hi There!", Harness.text("TextMessage"));
		}

		[Fact]
		public void startScreenShowsSquaresByDifficultyAndFinishedStatePageGlyphsVersionMusicSparkleAndHint()
		{
			Harness.launch();
			PlayerPrefs.SetInt("tutorialShown", 1);
			// Three-digit numbers count levels from 1 across every grid: 002 is the first grid's
			// square 2 and 041 is the second grid's square 1, so the first grid's square 1 stays
			// empty.
			PlayerPrefs.SetString("saveState", "002-1/041-1");
			PlayerPrefs.Save();
			Harness.launch(Harness.prefsFolder);

			Assert.Equal("diff1empty", squareSprite(1));
			Assert.Equal("diff1fill", squareSprite(2));
			Assert.Equal("diff8empty", squareSprite(40));
			// The two page glyphs; their order swaps on the second grid.
			Assert.Equal("<size=24>8</size><size=24>9</size>", Harness.text("InfoText"));
			Assert.Equal(Application.version, Harness.text("Version"));
			Assert.True(Harness.find("StartStars").GetComponent<ParticleSystem>().isPlaying);
			Assert.True(Harness.find("SoundMusicPlayer").GetComponent<AudioSource>().isPlaying);
			Assert.Contains(Harness.find("SoundEffectPlayer").GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == "startup");
			Assert.StartsWith("Tap a square", Harness.text("TextMessage"));

			// the hint and the sparkle come once a launch
			Harness.run("tap ClearButton");
			// A round trip into a level and back through restart and quit.
			Harness.run("tap GridSquare1", "tap PlayButton", "tap RestartButton", "tap QuitButton");
			Assert.Equal("start", scene);
			Assert.Null(Harness.find("FoxAlertContainer2(Clone)"));
			Assert.False(Harness.find("StartStars").GetComponent<ParticleSystem>().isPlaying);
		}

		[Fact]
		public void swipeHintAfterAMinuteOnTheFirstGridAndReviewRequestAfterHalfAnHour()
		{
			List<string> shown = new List<string>();
			// Registered before the launch, so it captures notifications raised during start-up.
			EventManager.getInstance().startListening(Global.GlobalEvent.SHOW_NOTIFICATION, (message, offsetUp) => shown.Add(message + " " + offsetUp));
			// 61 seconds of play is past the one-minute mark on the first grid, so the swipe hint
			// shows once and its flag is saved.
			Harness.launchAtStart(1, "", ("totalPlayingTime", 61));
			Assert.Equal(new[] { "Swipe right for more levels! >>> True" }, shown);
			Assert.Equal(1, model.hasSwipedOrSeenSwipeMessage);
			// Once the flag is set, a launch adds no second hint.
			Harness.launchAtStart(1, "", ("totalPlayingTime", 61), ("hasSwipedOrSeenSwipeMessage", 1));
			Assert.Single(shown);

			// The review request shows only when the platform is set to Android here.
			Application.platform = RuntimePlatform.Android;
			try
			{
				// 1801 seconds is past half an hour.
				Harness.launchAtStart(1, "", ("totalPlayingTime", 1801), ("hasSwipedOrSeenSwipeMessage", 1));
				// the launch's fox hint replaced it; it comes again on the next visit
				Harness.run("tap GridSquare1", "tap PlayButton", "tap RestartButton", "tap QuitButton");
				Assert.True(Harness.find("RateMeAlertContainer(Clone)"));
				Harness.run("tap YesButton");
				Assert.Equal(1, model.hasReviewed);
				Assert.Null(Harness.find("RateMeAlertContainer(Clone)"));

				// With hasReviewed set, the request does not come back.
				Harness.launchAtStart(1, "", ("totalPlayingTime", 1801), ("hasSwipedOrSeenSwipeMessage", 1), ("hasReviewed", 1));
				Harness.run("tap GridSquare1", "tap PlayButton", "tap RestartButton", "tap QuitButton");
				Assert.Null(Harness.find("RateMeAlertContainer(Clone)"));
			}
			finally
			{
				Application.platform = RuntimePlatform.LinuxPlayer;
			}
		}

		[Fact]
		public void swipesMoveBetweenGridsOnASquareOrOnEmptySpaceAndNotPastEitherEnd()
		{
			Harness.launchAtStart();
			// A left drag of 300 on a square moves to the second grid and counts as a swipe.
			// Square 1 of that grid then sits at x -2 (checked to three decimals).
			Harness.run("drag GridSquare3 -300");
			Assert.Same(model.grids[1], model.currentGrid);
			Assert.Equal("<size=24>9</size><size=24>8</size>", Harness.text("InfoText"));
			Assert.Equal(1, model.hasSwipedOrSeenSwipeMessage);
			Assert.Equal(-2f, Harness.find("GridSquare1").transform.position.x, 3);

			// There is no third grid, so a further left drag stays put.
			Harness.run("drag ScrollContainer -300");
			Assert.Same(model.grids[1], model.currentGrid);

			Harness.run("tap GridSquare1");
			// Titles number squares within their grid, so the second grid's first level is also
			// titled Level 1.
			Assert.Equal("Level 1", Harness.text("TitleText"));
			Assert.Same(model.grids[1].levels[0], model.currentGrid.getCurrentLevel());
			// The first right drag goes back to grid 0; the second one has no grid to move to.
			Harness.run("tap CancelButton", "drag ScrollContainer 300", "drag GridSquare1 300");
			Assert.Same(model.grids[0], model.currentGrid);
		}

		[Fact]
		public void tappingALevelShowsItsStartAlertThatPlaysOrCancels()
		{
			Harness.launchAtStart();
			Harness.run("tap GridSquare7");
			Assert.Equal("Level 7", Harness.text("TitleText"));
			Assert.Equal("Difficulty:\n<size=60>Rookie</size>", Harness.text("TextMessage"));

			Harness.run("tap CancelButton");
			Assert.Null(Harness.find("StartAlertContainer(Clone)"));
			// Escape closes the start alert like Cancel and stays on start.
			Harness.run("tap GridSquare8", "key escape");
			Assert.Null(Harness.find("StartAlertContainer(Clone)"));
			Assert.Equal("start", scene);

			Harness.run("tap GridSquare9", "tap PlayButton");
			Assert.Equal("main", scene);
			// currentLevelNum is zero-based: square 9 gives 8.
			Assert.Equal(8, model.currentGrid.currentLevelNum);
		}

		[Fact]
		public void debugToolsOverrideTheSaveActivateGodModeAndResetProgress()
		{
			Harness.launchAtStart();
			// Override marks every level of both grids finished without leaving the start scene.
			Harness.run("tap OverrideButton");
			Assert.Equal("start", scene);
			Assert.Equal("diff1fill", squareSprite(1));
			Assert.All(model.grids.SelectMany(g => g.levels), l => Assert.True(l.isFinished));

			Harness.run("tap ClearButton", "tap GodModeButton");
			Assert.True(model.godMode);
			Assert.Equal("start", scene);

			// Reset clears the save state and finished flags and opens the tutorial.
			Harness.run("tap ResetButton");
			Assert.Equal("tutorial", scene);
			Assert.Equal("", model.saveState);
			Assert.False(model.grids[0].levels[0].isFinished);
			PlayerPrefs.folder = Harness.prefsFolder;
			// The default of -1 tells a saved 0 apart from a key that is absent.
			Assert.Equal(0, PlayerPrefs.GetInt("tutorialShown", -1));
		}
	}
}
