/*
 * Plays level 1 through the board's own objects. The tests cover the entrance, card taps, streak
 * rewards, stock draws, undo, salvage, restart and the level-complete alert. Main.Model holds the
 * current board and Global.Model holds the stock count, records and save state; the static
 * properties read both again on each access. Player.legalMoves picks cards from the model, and
 * Player.tapCard taps them by instance id. Fixed seeds in launchAtStart make each deal repeatable,
 * so the boards a test needs (an illegal free card, a stuck position) are sure to appear.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Main;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>A level from its set-up to its end.</summary>
	public class PlayTests
	{
		private static Main.Model model { get { return Main.Model.getInstance(); } }
		private static Global.Model globalModel { get { return Global.Model.getInstance(); } }
		private static string scene { get { return SceneManager.GetActiveScene().name; } }

		/// <summary>
		/// Sprite name of the shown active card, compared directly to card strings.
		/// </summary>
		private static string activeFace { get { return Harness.find("Activeface").GetComponent<Image>().sprite.name; } }
		private static bool interactable(string name) { return Harness.find(name).GetComponent<Button>().interactable; }

		/// <summary>Plays legal cards and draws until stuck with an empty stock.</summary>
		private static void playUntilStuck()
		{
			// Capped at 200 steps and stops early once the board is clear. It returns when there
			// is neither a legal move nor stock left, which leaves the board stuck.
			for (int i = 0; i < 200 && TableauUtil.getTableauCardsRemaining(model.cards) > 0; i++)
			{
				List<Card> legal = Player.legalMoves();
				if (legal.Count > 0) Player.tapCard(legal[0]);
				else if (globalModel.stockCardsRemaining > 0) Harness.run("tap StockPile");
				else return;
			}
		}

		[Fact]
		public void levelSetUpDealsTheTableauFreeCardsFaceUpAndUnlocksAfterTheEntrance()
		{
			Harness.launchAtStart();
			Harness.run("tap GridSquare1");
			// Engine.tap and only half a second of frames, so the entrance is still running and
			// input is locked.
			Engine.tap(Harness.find("PlayButton"));
			Engine.runFor(0.5f);
			Assert.Equal("main", scene);
			Assert.True(model.lockInterface);
			Assert.False(interactable("StockPile"));

			Engine.settle();
			Assert.False(model.lockInterface);
			// On the default 1080x1920 screen a card is 0.99/8 of the screen's unit width.
			Assert.Equal(Global.UIConfig.SCREEN_UNIT_WIDTH * 0.99f / 8f, model.cardWidthSize);
			List<Card> tableau = TableauUtil.getTableauAsCardList(model.cards);
			Assert.Equal(globalModel.currentGrid.getCurrentLevel().tableauLength, tableau.Count);
			Assert.Equal(tableau.Count, Harness.find("CardContainer").transform.childCount);
			Assert.Contains(tableau, c => c.isFree);
			Assert.Contains(tableau, c => !c.isFree);
			// Only free cards show their face; covered ones carry the card back, so no sprite
			// matches them.
			Assert.All(tableau, c => Assert.Equal(c.isFree, Player.cardObject(c.cardStr) != null));
			Assert.Equal(model.activeCardActualStr, activeFace);
			// Of 52 cards, the tableau and the one active card are dealt out and the rest form the
			// deck.
			Assert.Equal(52 - tableau.Count - 1, model.deck.Count);
			Assert.Equal("20", Harness.text("RemainingText"));
			Assert.Equal(1f, Harness.find("StockFillBar").transform.localScale.y);
			Assert.True(Harness.find("SoundMusicPlayer").GetComponent<AudioSource>().isPlaying);

			// On a wider 1536x2048 (3:4) screen, cards shrink to 0.85/8. The finally block
			// restores the 1080x1920 size that the other tests assume.
			Screen.width = 1536;
			Screen.height = 2048;
			try
			{
				Harness.launchAtStart();
				Player.openLevel(1);
				Assert.Equal(Global.UIConfig.SCREEN_UNIT_WIDTH * 0.85f / 8f, model.cardWidthSize);
			}
			finally
			{
				Screen.width = 1080;
				Screen.height = 1920;
			}
		}

		[Fact]
		public void aLegalFreeCardGoesToThePileWhileIllegalAndCoveredCardsStay()
		{
			// Seed 7 deals a free card that is not legal; without one, First would throw.
			Harness.launchAtStart(7);
			Player.openLevel(1);
			List<Card> tableau = TableauUtil.getTableauAsCardList(model.cards);
			Card illegal = tableau.First(c => c.isFree && !Player.legalMoves().Contains(c));
			Player.tapCard(illegal);
			// A covered card is found by its cardback sprite and tapped by instance id, since its
			// face is hidden.
			GameObject covered = Harness.find("CardContainer").GetComponentsInChildren<CardSprite>().First(c => c.GetComponent<SpriteRenderer>().sprite.name == "cardback").gameObject;
			Harness.run("tap " + covered.GetInstanceID());
			// Neither tap removed a card.
			Assert.Equal(tableau.Count, TableauUtil.getTableauCardsRemaining(model.cards));

			Card legal = Player.legalMoves()[0];
			Player.tapCard(legal);
			Assert.Equal(tableau.Count - 1, TableauUtil.getTableauCardsRemaining(model.cards));
			// A played card leaves its board cell, its sprite is destroyed, it becomes the active
			// face, the combo reaches 1, and note clip 1 plays.
			Assert.Null(model.cards[legal.xPos, legal.yPos]);
			Assert.Null(Player.cardObject(legal.cardStr));
			Assert.Equal(legal.cardStr, activeFace);
			Assert.Equal(1, model.comboCounter);
			Assert.Equal("1", Harness.find("SoundNotePlayer").GetComponent<AudioSource>().clip.name);
		}

		[Fact]
		public void everyFifthPlayInARowAddsAStockCardWithAShakeAndANotification()
		{
			Harness.launchAtStart(4);
			Player.openLevel(1);
			// Plays until the streak reaches 4 and draws when nothing is legal. It is capped at 60
			// steps.
			for (int i = 0; i < 60 && model.streakCounter < 4; i++)
			{
				List<Card> legal = Player.legalMoves();
				if (legal.Count > 0 && model.streakCounter < 4) Player.tapCard(legal[0]);
				else Harness.run("tap StockPile");
			}
			Assert.Equal(4, model.streakCounter);
			Assert.NotEmpty(Player.legalMoves());

			int stock = globalModel.stockCardsRemaining;
			// Engine.tap runs no frames, so the shake, the extra stock card and the combo reset
			// are all set at once by the fifth play.
			Engine.tap(Player.cardObject(Player.legalMoves()[0].cardStr));
			GameBoardScript board = Harness.find("GameBoard").GetComponent<GameBoardScript>();
			Assert.Equal(0.5f, board._shakeDuration);
			Assert.Equal(stock + 1, globalModel.stockCardsRemaining);
			Assert.Equal(0, model.comboCounter);
			Engine.runFor(1f);
			// The banner text appears only after a second of frames.
			Assert.Equal("5-In-A-Row! Extra Stock Card Added!", Harness.text("Text"));
			Assert.Equal(5, globalModel.bestEverStreak);
		}

		[Fact]
		public void drawingFromTheStockCountsDownAndHidesThePileAtZero()
		{
			Harness.launchAtStart();
			Player.openLevel(1);
			// deck[0] is the next card drawn.
			string next = model.deck[0];
			Harness.run("tap StockPile");
			Assert.Equal(next, activeFace);
			Assert.Equal("19", Harness.text("RemainingText"));
			Assert.Equal(1, model.stockCardsUsed);

			// 19 more draws empty the 20-card stock; the pile is destroyed and its count is blank.
			for (int i = 0; i < 19; i++) Harness.run("tap StockPile");
			Assert.Equal(0, globalModel.stockCardsRemaining);
			Assert.Null(Harness.find("StockPile"));
			Assert.Equal("", Harness.text("RemainingText"));
			// With the pile gone the command finds nothing to tap and returns that line.
			Assert.Equal("nothing to tap: tap StockPile\n", Harness.run("tap StockPile"));
		}

		[Fact]
		public void undoTakesBackTheLastDrawUntilTheNextTableauPlay()
		{
			Harness.launchAtStart(2);
			Player.openLevel(1);
			Assert.False(interactable("UndoButton"));
			string before = model.activeCardActualStr;
			Harness.run("tap StockPile");
			string drawn = model.activeCardActualStr;
			Assert.True(interactable("UndoButton"));

			// Undo puts the drawn card back at the front of the deck, restores the earlier active
			// card and stock, and disables itself.
			Harness.run("tap UndoButton");
			Assert.Equal(before, activeFace);
			Assert.Equal(drawn, model.deck[0]);
			Assert.Equal(20, globalModel.stockCardsRemaining);
			Assert.False(interactable("UndoButton"));

			while (Player.legalMoves().Count == 0) Harness.run("tap StockPile");
			Harness.run("tap StockPile");
			Assert.True(interactable("UndoButton"));
			// If that extra draw left nothing playable, undo returns to the position that had a
			// move.
			if (Player.legalMoves().Count == 0) Harness.run("tap UndoButton");
			Player.tapCard(Player.legalMoves()[0]);
			// A tableau play disables undo.
			Assert.False(interactable("UndoButton"));
		}

		[Fact]
		public void salvageWhenStuckOffersAVideoForFiveCardsRestartQuitOrClose()
		{
			Harness.launchAtStart(3);
			Player.openLevel(1);
			// Salvage stays disabled until the player is stuck; then its button is tweened.
			Assert.False(interactable("SalvageButton"));
			playUntilStuck();
			Assert.True(interactable("SalvageButton"));
			Assert.NotNull(DOTween.TweensByTarget(Harness.find("SalvageButton").transform));

			Harness.run("tap SalvageButton");
			// The salvage alert pauses the game.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("+5 Cards", Harness.text("VideoText"));
			// Harness answers ads with a finished video, so the tap adds 5 stock cards, raises
			// this notification, counts the video and resumes time.
			Assert.Equal("shown: NotificationPopup(Clone) \"5 extra cards added.\"\n", Harness.run("tap VideoButton"));
			Assert.Equal(5, globalModel.stockCardsRemaining);
			Assert.Equal(1, globalModel.videoCount);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Harness.find("StockPile"));

			// Five draws empty the stock again; escape closes the salvage alert and unpauses.
			for (int i = 0; i < 5; i++) Harness.run("tap StockPile");
			Harness.run("tap SalvageButton", "key escape");
			Assert.Null(Harness.find("SalvageAlertContainer4(Clone)"));
			Assert.Equal(1f, Time.timeScale);

			// With ads answering unavailable, the video button is disabled and relabelled.
			Advertisement.setTestAnswer(false, ShowResult.Failed);
			Harness.run("tap SalvageButton");
			Assert.False(interactable("VideoButton"));
			Assert.Equal("Unavailable", Harness.text("VideoButton"));
			Harness.run("tap QuitButton");
			Assert.Equal("start", scene);

			Harness.run("tap GridSquare1", "tap PlayButton");
			// 20 draws empty a fresh stock, and the restart from salvage deals the level again
			// with 20.
			for (int i = 0; i < 20; i++) Harness.run("tap StockPile");
			Harness.run("tap SalvageButton", "tap RestartButton");
			Assert.Equal("main", scene);
			Assert.Equal(20, globalModel.stockCardsRemaining);
		}

		[Fact]
		public void restartButtonRestartsTheLevelQuitsOrCloses()
		{
			Harness.launchAtStart();
			Player.openLevel(1);
			// In a level the restart button first opens a confirming alert and pauses; clearing it
			// keeps the draw (19).
			Harness.run("tap StockPile", "tap RestartButton");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("Restart Level", Harness.text("RestartButton"));
			Harness.run("tap ClearButton");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(19, globalModel.stockCardsRemaining);

			GameObject oldBoard = Harness.find("CardContainer");
			// The second tap confirms; the old board object is destroyed and the counts reset.
			Harness.run("tap RestartButton", "tap RestartButton");
			Assert.Equal("main", scene);
			Assert.False(oldBoard);
			Assert.Equal(20, globalModel.stockCardsRemaining);
			Assert.Equal(0, model.stockCardsUsed);

			Harness.run("tap RestartButton", "tap QuitButton");
			Assert.Equal("start", scene);
		}

		[Fact]
		public void clearingTheBoardSavesProgressShowsRecordsAndMarksTheSquareFinished()
		{
			Harness.launchAtStart(5);
			Player.openLevel(1);
			Player.clearBoard();
			// Level 1 saves as 001-1.
			Assert.Equal("001-1", globalModel.saveState);
			Assert.Contains("Well Done!", Harness.text("TextMessage"));
			string stats = Harness.text("TextMessage4");
			Assert.Contains("Best Combo: " + model.bestStreak + " <size=22><color=green>*New Record!*", stats);
			Assert.Contains("(" + model.stockCardsUsed + " cards used, 19 removed)", stats);
			Assert.Equal(model.bestStreak, globalModel.bestEverStreak);
			// Clearance is 19 divided by the cards used, rounded to two decimals; for example 7
			// used gives 2.714, rounded to 271, then 2.71.
			Assert.Equal(Mathf.RoundToInt(19f / model.stockCardsUsed * 100f) / 100f, globalModel.bestEverClearance);
			// The theme stops at level complete.
			Assert.False(Harness.find("SoundMusicPlayer").GetComponent<AudioSource>().isPlaying);

			Harness.run("tap OKButton");
			Assert.Equal("start", scene);
			Assert.Equal("diff1fill", Harness.find("GridSquare1").GetComponent<SpriteRenderer>().sprite.name);

			// A relaunch on the same folder reads the square back as finished.
			Harness.launch(Harness.prefsFolder);
			Assert.True(globalModel.grids[0].levels[0].isFinished);
			Assert.Equal("diff1fill", Harness.find("GridSquare1").GetComponent<SpriteRenderer>().sprite.name);
		}
	}
}
