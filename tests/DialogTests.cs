/*
 * Tests dialog components one at a time. Each test builds a dialog on a new object under
 * AlertCanvas, with named children. It calls setProps with a callback that records strings into
 * _results, checks the children's text, sprites and interactable state, then calls the click
 * methods. The recorded strings are compared as one whole sequence, so an extra, missing or
 * reordered callback fails. Each test ends with closed(), which settles the engine and expects the
 * last dialog built to be gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The dialogs that nothing in the game opens, through setProps and their buttons.</summary>
	public class DialogTests
	{
		/// <summary>
		/// Each callback appends one string here, and the asserts compare the whole list, so both
		/// the order and the number of callbacks matter.
		/// </summary>
		private readonly List<string> _results = new List<string>();
		/// <summary>
		/// Reassigned by every dialog&lt;T&gt; call, so child() and closed() only ever see the most
		/// recent dialog built in a test.
		/// </summary>
		private GameObject _dialog;

		public DialogTests()
		{
			// xUnit makes a new instance for each test, so this runs before every test and each
			// test starts with an empty _results.
			Harness.launchAtStart();
		}

		/// <summary>The dialog on an object that holds just the children its setProps looks up.</summary>
		private T dialog<T>(params string[] children) where T : Component
		{
			Engine.build(() => {
				_dialog = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(T));
				_dialog.transform.SetParent(Harness.find("AlertCanvas").transform, false);
				foreach (string name in children)
				{
					// Every child gets all four UI components, so a lookup by name finds whichever
					// one setProps uses. The dialog's own object gets a RectTransform.
					new GameObject(name, typeof(Text), typeof(Image), typeof(Button), typeof(Toggle)).transform.SetParent(_dialog.transform, false);
				}
			});
			Engine.runFrame();
			return _dialog.GetComponent<T>();
		}

		/// <summary>
		/// GetComponent(string) matches the exact runtime type name, and Find returns null for a
		/// missing child, so an absent child throws here rather than yielding null.
		/// </summary>
		private Component child(string name, Type type) { return _dialog.transform.Find(name).GetComponent(type.Name); }
		private string text(string name) { return ((Text)child(name, typeof(Text))).text; }
		/// <summary>
		/// Names ending in Toggle read the Toggle's flag and all others the Button's; both are
		/// Selectable.
		/// </summary>
		private bool interactable(string name) { return ((Selectable)child(name, name.EndsWith("Toggle") ? typeof(Toggle) : typeof(Button))).interactable; }

		private void closed()
		{
			Engine.settle();
			// Object's implicit bool is false once the object is destroyed, so this passes only if
			// the dialog went away during settle.
			Assert.False(_dialog);
		}

		[Fact]
		public void rewardsCalendarOffersOnlyTheDayAfterTheLastClaim()
		{
			string[] days = new string[14];
			// Fills Day1Text to Day7Text at indices 0 to 6 and Day1Button to Day7Button at 7 to
			// 13; for i = 2 that is Day3Text and Day3Button.
			for (int i = 0; i < 7; i++) { days[i] = "Day" + (i + 1) + "Text"; days[i + 7] = "Day" + (i + 1) + "Button"; }
			Global.AlertRewards alert = dialog<Global.AlertRewards>(days);
			// Three days and one minute before now, with 2 as the last claim; the asserts expect
			// day 2 claimed, day 3 open and day 4 not interactable. ToString drops fractions of a
			// second, so the expected weekday is worked out from the parsed string, which is the
			// value setProps receives.
			string start = DateTime.Now.AddDays(-3).AddMinutes(-1).ToString();
			alert.setProps((t, day) => _results.Add(t + " " + day), start, 2);

			Assert.Equal("Day 1\n<size=19>" + DateTime.Parse(start).AddDays(1).DayOfWeek + "</size>", text("Day1Text"));
			Assert.Equal("Claimed", text("Day2Button"));
			Assert.Equal("3 Coins", text("Day3Button"));
			Assert.Equal("10 Coins", text("Day7Button"));
			Assert.False(interactable("Day2Button"));
			Assert.True(interactable("Day3Button"));
			Assert.False(interactable("Day4Button"));
			Assert.Equal("glass-button-01_red", ((Image)child("Day4Button", typeof(Image))).sprite.name);
			Assert.Null(((Image)child("Day2Button", typeof(Image))).sprite);

			alert.claim3();
			alert.refreshClick();
			alert.clearClick();
			Assert.Equal(new[] { "claim 3", "refresh 0", "cancel 0" }, _results);
			closed();
		}

		[Fact]
		public void powerLevelExplainsTheLevelAndTenTextTapsActivateDebugTools()
		{
			Global.AlertPowerLevel alert = dialog<Global.AlertPowerLevel>("TextMessage");
			alert.setProps(t => _results.Add(t.ToString()), 7);
			Assert.StartsWith("Your current Power Level is 7, which means you start each Realm with 7 Magic Points", text("TextMessage"));
			// Nine taps must leave _results empty, so the debug callback fires on the tenth tap
			// and not before.
			for (int i = 0; i < 9; i++) alert.textClick();
			Assert.Empty(_results);
			alert.textClick();
			alert.okClick();
			Assert.Equal(new[] { "debugToolsActivate", "ok" }, _results);
			closed();
		}

		[Fact]
		public void gameServicesDisableWhatTheSignInStateDoesNotAllow()
		{
			Global.AlertGameServices alert = dialog<Global.AlertGameServices>("AutoToggle", "SignInOutButton", "LeaderBoardButton", "AchievementsButton");
			alert.setProps(t => _results.Add(t.ToString()), false, false, false);
			Assert.Equal("Sign In", text("SignInOutButton"));
			Assert.False(interactable("SignInOutButton"));
			Assert.False(interactable("AutoToggle"));
			Assert.False(((Toggle)child("AutoToggle", typeof(Toggle))).isOn);

			// A new dialog for each set of flags, so the lookups below read this one; closed() at
			// the end checks only the third.
			alert = dialog<Global.AlertGameServices>("AutoToggle", "SignInOutButton", "LeaderBoardButton", "AchievementsButton");
			alert.setProps(t => _results.Add(t.ToString()), true, true, true);
			Assert.Equal("Sign Out", text("SignInOutButton"));
			Assert.True(interactable("LeaderBoardButton"));

			alert = dialog<Global.AlertGameServices>("AutoToggle", "SignInOutButton", "LeaderBoardButton", "AchievementsButton");
			alert.setProps(t => _results.Add(t.ToString()), true, false, true);
			Assert.Equal("Sign In", text("SignInOutButton"));
			Assert.True(interactable("SignInOutButton"));
			Assert.False(interactable("AchievementsButton"));

			// Only autoSignIn and signInOut may reach the callback. The leaderboard click is
			// checked through Harness.logs, and achievementsClick must add nothing to _results.
			alert.leaderboardsClick();
			alert.achievementsClick();
			alert.onSignInAutoChange(false);
			alert.onSignInOut();
			Assert.Equal(new[] { "autoSignIn", "signInOut" }, _results);
			Assert.Contains("Social: leaderboard UI requested", Harness.logs);
			closed();
		}

		[Fact]
		public void loadGameContinueGameAndReminderReportTheirChoice()
		{
			Global.AlertLoadGame load = dialog<Global.AlertLoadGame>("TextMessage");
			load.setProps(t => _results.Add("load " + t), "Load your game?");
			Assert.Equal("Load your game?", text("TextMessage"));
			// Escape must report cancel and destroy the dialog by the time run returns, since the
			// next assert runs without calling settle.
			Harness.run("key escape");
			Assert.Equal("load cancel", _results[0]);
			Assert.False(_dialog);
			load = dialog<Global.AlertLoadGame>("TextMessage");
			load.setProps(t => _results.Add("load " + t), "");
			load.okClick();

			Start.AlertContinueGame resume = dialog<Start.AlertContinueGame>("TextMessage");
			resume.setProps(t => _results.Add("continue " + t), "Continue?", new Global.SavePoint("r1", 3, 4, 5, 1, 0));
			Assert.Equal("Continue?", text("TextMessage"));
			resume.okClick();
			resume.resetClick();

			Global.AlertReminderSetup reminder = dialog<Global.AlertReminderSetup>();
			reminder.setProps((t, time) => _results.Add("reminder " + time));
			reminder.time2Click();
			reminder.time3Click();
			reminder.noClick();
			Assert.Equal(new[] { "load cancel", "load load", "continue load", "continue reset", "reminder 2", "reminder 3", "reminder 0" }, _results);
			closed();
		}

		[Fact]
		public void inLevelAndOutsideMenusReportEachChoice()
		{
			Global.AlertMenuIn menuIn = dialog<Global.AlertMenuIn>();
			menuIn.setProps(t => _results.Add("in " + t));
			menuIn.restartLevel();
			menuIn.quitGame();
			menuIn.showGetCoins();
			menuIn.showSettings();
			menuIn.showCredits();
			menuIn.showHowTo();
			menuIn.showFacebook();
			// Seven menu calls plus the escape key give seven "in" entries, so one of showFacebook
			// and the escape adds nothing to _results.
			Harness.run("key escape");

			Global.AlertMenuOut menuOut = dialog<Global.AlertMenuOut>();
			menuOut.setProps(t => _results.Add("out " + t));
			menuOut.showLoadGame();
			menuOut.replayTutorialClick();
			menuOut.clearClick();
			Assert.Equal(new[] { "in restartLevel", "in quitGame", "in showGetCoins", "in showSettings", "in credits", "in howTo", "in clearMenu", "out showLoadGame", "out replayTutorial", "out clearMenu" }, _results);
			closed();
		}

		[Fact]
		public void spellConfirmLabelsItsButtonsBySlotAndScreen()
		{
			string[] children = { "CancelButton", "TextMessage", "TextMessage2", "TextMessage3", "TextMessage4", "OKButton", "Icon" };
			Global.AlertSpellConfirm spell = dialog<Global.AlertSpellConfirm>(children);
			spell.setProps("a", "b", "c", "d", (t, slot) => _results.Add(t + " " + slot), -1, Global.ResourceLib.JOKER_SPRITE, false, false, 3);
			Assert.Equal("Cast Now", text("OKButton"));
			Assert.Equal("Discard", text("CancelButton"));
			Assert.Equal("d", text("TextMessage4"));
			Assert.Equal("joker-icon", ((Image)child("Icon", typeof(Image))).sprite.name);

			// setProps runs again on the same dialog without rebuilding it, and the labels must
			// follow the new arguments each time.
			spell.setProps("a", "b", "c", "d", (t, slot) => _results.Add(t + " " + slot), 2, null, false, true, 5);
			Assert.Equal("Sell for 5", text("OKButton"));
			Assert.Equal("Cancel", text("CancelButton"));
			spell.setProps("a", "b", "c", "d", (t, slot) => _results.Add(t + " " + slot), 2, null, false, false, 5);
			Assert.Equal("Cast", text("OKButton"));
			// Both report slot 2, the slot from the latest setProps call.
			spell.yesClick();
			spell.noClick();
			Assert.Equal(new[] { "yes 2", "no 2" }, _results);
			closed();
		}

		[Fact]
		public void undoOptionsAndLevelFailedReportTheirChoice()
		{
			Main.AlertUndo undo = dialog<Main.AlertUndo>("UndoCoinsButton", "VideoButton", "VideoText");
			undo.setProps(t => _results.Add(t.ToString()), false, 0);
			Assert.Equal("1 Coin", text("UndoCoinsButton"));
			Assert.False(interactable("UndoCoinsButton"));
			Assert.True(interactable("VideoButton"));
			// This call has to turn the coins button on and the video button off, so setProps must
			// set both states on every call rather than change them only one way.
			undo.setProps(t => _results.Add(t.ToString()), true, 2);
			Assert.True(interactable("UndoCoinsButton"));
			Assert.False(interactable("VideoButton"));
			// Exact float comparison, so the alpha must be set to exactly 0.6f.
			Assert.Equal(0.6f, ((Text)child("VideoText", typeof(Text))).color.a);
			undo.undoClick();
			undo.videoClick();
			undo.clearClick();

			Main.AlertLevelFailed failed = dialog<Main.AlertLevelFailed>("TextMessage");
			failed.setProps(t => _results.Add(t.ToString()));
			Assert.StartsWith("<size=32>Level Failed!</size>", text("TextMessage"));
			failed.restartClick();
			failed.quitGameClick();
			Assert.Equal(new[] { "undoCoins", "undoVideo", "clear", "restart", "quitGame" }, _results);
			closed();
		}
	}
}
