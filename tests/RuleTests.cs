/*
 * Checks the rule helpers directly: move legality, when a card is free, rank values, shuffling,
 * reward day timing, difficulty tables and the save string. Most tests build inputs by hand, with
 * hand-built Card grids and SolGrid lists. The clearance, save-state and level-data tests launch
 * the game first, because they need the loaded grids and the Global.Model singleton. The
 * level-data test walks every loaded level and checks that its board fits and that each deal
 * starts with a free card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Global;
using Main;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The rules that play rests on.</summary>
	public class RuleTests
	{
		[Fact]
		public void legalMovesAreOneRankUpOrDownWithAcesWrappingAndJokersAndTreasureAlwaysLegal()
		{
			// Arguments are suit and rank of one card, then suit and rank of the other. A move is
			// legal one rank up or down, including t for ten and j, q, k.
			Assert.True(TableauUtil.isLegal("h", "5", "c", "4"));
			Assert.True(TableauUtil.isLegal("h", "5", "c", "6"));
			Assert.False(TableauUtil.isLegal("h", "5", "c", "7"));
			Assert.False(TableauUtil.isLegal("h", "5", "c", "5"));
			// The ace sits next to both 2 and king, so the ranks wrap.
			Assert.True(TableauUtil.isLegal("h", "a", "c", "2"));
			Assert.True(TableauUtil.isLegal("h", "a", "c", "k"));
			Assert.True(TableauUtil.isLegal("h", "k", "c", "a"));
			Assert.False(TableauUtil.isLegal("h", "a", "c", "q"));
			Assert.True(TableauUtil.isLegal("h", "9", "c", "t"));
			Assert.True(TableauUtil.isLegal("h", "t", "c", "j"));
			Assert.True(TableauUtil.isLegal("h", "q", "c", "j"));
			Assert.True(TableauUtil.isLegal("h", "k", "c", "q"));
			Assert.False(TableauUtil.isLegal("h", "t", "c", "q"));
			// An x suit on the first card, or a t suit with rank t on the second, is legal
			// whatever the ranks.
			Assert.True(TableauUtil.isLegal("x", "5", "c", "9"));
			Assert.True(TableauUtil.isLegal("h", "5", "t", "t"));
		}

		[Fact]
		public void aCardIsFreeUntilANeighbourLiesAboveItAndFreedWhenThatNeighbourGoes()
		{
			// Constructor arguments are column, row, depth and card. The two depth-2 cards in row
			// 0 lie over depth-1 cards in row 1: column 0 over column 0, and both over column 1.
			Card[,] cards = new Card[3, 2];
			cards[0, 0] = new Card(0, 0, 2, "ah");
			cards[2, 0] = new Card(2, 0, 2, "2h");
			cards[1, 1] = new Card(1, 1, 1, "3h");
			cards[0, 1] = new Card(0, 1, 1, "4h");
			TableauUtil.updateTableauCards(cards, false);
			Assert.True(cards[0, 0].isFree);
			Assert.True(cards[2, 0].isFree);
			Assert.False(cards[1, 1].isFree);
			Assert.False(cards[0, 1].isFree);

			// Removing the top-left card frees the card under it. The middle card stays covered by
			// the top-right card.
			cards[0, 0] = null;
			TableauUtil.updateTableauCards(cards, false);
			Assert.True(cards[0, 1].isFree);
			Assert.False(cards[1, 1].isFree);
			Assert.Equal(3, TableauUtil.getTableauCardsRemaining(cards));
			// Free cards are 2h and 4h; only 4h is one rank from 5.
			Assert.Equal(new[] { cards[0, 1] }, TableauUtil.getLegalMoves(cards, "5s"));
			Assert.False(TableauUtil.areLegalMovesLeft(cards, "9s"));
		}

		[Fact]
		public void cardRanksAndTheDeckThatKeepsItsSourceAndDealsEveryCard()
		{
			// getRankValue counts the queen as 10 and unknown ranks as 0; getAltRankValue gives
			// queen 12 and king 13.
			Assert.Equal(1, CardUtil.getRankValue("a"));
			Assert.Equal(7, CardUtil.getRankValue("7"));
			Assert.Equal(10, CardUtil.getRankValue("q"));
			Assert.Equal(0, CardUtil.getRankValue("x"));
			Assert.Equal(12, CardUtil.getAltRankValue("q"));
			Assert.Equal(13, CardUtil.getAltRankValue("k"));

			// A cloned and seeded source, so the test can check that the source is left untouched
			// while the deck is shuffled.
			string[] source = (string[])Main.Model.DEFAULT_CARDS.Clone();
			UnityEngine.Random.InitState(3);
			List<string> deck = CardUtil.getDeck(source);
			Assert.Equal(Main.Model.DEFAULT_CARDS, source);
			Assert.NotEqual(source, deck);
			// The deck is a reordering of the same 52 cards; each card string starts with its
			// rank.
			Assert.Equal(source.OrderBy(c => c), deck.OrderBy(c => c));
			Assert.Equal(52, source.Distinct().Count());
			Assert.All(source, c => Assert.Equal(c.Substring(0, 1), new Card(0, 0, 0, c).rank));
		}

		[Fact]
		public void rewardDaysAreAvailableTheDayAfterAClaimAndExpireOrLapseLater()
		{
			// A claim three days and a minute ago makes day 2 available, day 3 not yet due and day
			// 1 expired.
			string threeDaysAgo = DateTime.Now.AddDays(-3).AddMinutes(-1).ToString();
			Assert.True(RewardUtil.isRewardAvailableNow(threeDaysAgo, 2));
			Assert.False(RewardUtil.isRewardAvailableNow(threeDaysAgo, 3));
			Assert.False(RewardUtil.hasClaimExpired(threeDaysAgo, 2));
			Assert.True(RewardUtil.hasClaimExpired(threeDaysAgo, 1));
			Assert.False(RewardUtil.isRewardAvailableNow(threeDaysAgo, 1));
			Assert.False(RewardUtil.isLapsedPlayer(threeDaysAgo));
			// Thirteen days without play counts as lapsed; three does not.
			Assert.True(RewardUtil.isLapsedPlayer(DateTime.Now.AddDays(-13).AddMinutes(-1).ToString()));
			Assert.False(RewardUtil.isRewardAvailableNow(DateTime.Now.AddDays(2).ToString(), -3));

			string midnight = RewardUtil.getNextMidnightZeroOne(true);
			// With true, the returned time falls on yesterday's date.
			Assert.Equal(DateTime.Now.Date.AddDays(-1), DateTime.Parse(midnight).Date);
			// Entry 7 is the weekday name seven days after the claim.
			Assert.Equal(DateTime.Parse(threeDaysAgo).AddDays(7).DayOfWeek.ToString(), RewardUtil.getRewardDates(threeDaysAgo)[7]);
		}

		[Fact]
		public void difficultyNamesColoursCoinPointsAndWorldsCompleted()
		{
			Assert.Equal("Beginner", ZoneUtil.getDifficultyDescription(0));
			Assert.Equal("Elite", ZoneUtil.getDifficultyDescription(6));
			// Difficulties 7 and up, and negative values, are all named Ace.
			Assert.Equal("Ace", ZoneUtil.getDifficultyDescription(7));
			Assert.Equal("Ace", ZoneUtil.getDifficultyDescription(-1));
			Assert.Equal(Color.grey, ZoneUtil.getDifficultyGridColour(0));
			Assert.Equal(Color.magenta, ZoneUtil.getDifficultyGridColour(5));
			Assert.Equal(Color.black, ZoneUtil.getDifficultyGridColour(9));
			Assert.Equal(2, ZoneUtil.getPointsPerCoin(10));
			// 10 gives 2 points per coin and 35 gives 4.
			Assert.Equal(4, ZoneUtil.getPointsPerCoin(35));

			SolGrid done = new SolGrid();
			done.levels.Add(new Level(0, "bg1", new List<Vector3>()) { isFinished = true });
			SolGrid open = new SolGrid();
			open.levels.Add(new Level(0, "bg1", new List<Vector3>()));
			// Only the grid whose levels are all finished counts as completed.
			Assert.Equal(1, ZoneUtil.getWorldsCompleted(new List<SolGrid> { done, open }));
		}

		[Fact]
		public void clearanceTextShowsTwoDecimals()
		{
			Harness.launchAtStart();
			Global.Model model = Global.Model.getInstance();
			// The stored string always keeps two decimals, so 5 shows as 5.00.
			model.bestEverClearanceUpdate(5f);
			Assert.Equal("5.00", model.bestEverClearanceStr);
			model.bestEverClearanceUpdate(5.5f);
			Assert.Equal("5.50", model.bestEverClearanceStr);
			model.bestEverClearanceUpdate(5.25f);
			Assert.Equal("5.25", model.bestEverClearanceStr);
		}

		[Fact]
		public void saveStateListsFinishedLevelsAcrossGridsAndIsReadBackAtStartUp()
		{
			// Only exact number-1 entries within the 80 levels count. 042-0, 091-01, oops and
			// 900-1 leave nothing finished, so only indices 39 and 40 are set.
			Harness.launchAtStart(1, "040-1/041-1/042-0/091-01/oops/900-1");
			Global.Model model = Global.Model.getInstance();
			List<Level> all = model.grids.SelectMany(g => g.levels).ToList();
			Assert.Equal(new[] { 39, 40 }, Enumerable.Range(0, all.Count).Where(i => all[i].isFinished));

			model.currentGrid = model.grids[1];
			// jumpToLevel is zero-based, so level 2 of the second grid is overall number 43.
			model.currentGrid.jumpToLevel(2);
			Global.Controller.getInstance().levelCompleted();
			// The save is rewritten from finished levels only, so the ignored entries are dropped.
			Assert.Equal("040-1/041-1/043-1", model.saveState);
			Assert.False(model.grids[1].isComplete());
		}

		[Fact]
		public void everyLevelFitsItsBoardAndStartsWithAFreeCard()
		{
			Harness.launchAtStart();
			foreach (Level level in Global.Model.getInstance().grids.SelectMany(g => g.levels))
			{
				// Ranges every level must keep: difficulty 0 to 7, width 1 to 15, 1 to 49 cards
				// and depth 0 to 49.
				Assert.InRange(level.diffRating, 0, 7);
				Assert.NotNull(Resources.Load("global prefabs/background/" + level.background, typeof(Sprite)));
				Assert.InRange(level.boardWidth, 1, 15);
				Assert.InRange(level.tableauLength, 1, 49);
				Assert.All(level.tableau, v => Assert.InRange(v.z, 0, 49));
				Card[,] cards = new Card[level.boardWidth, level.boardHeight];
				foreach (Vector3 v in level.tableau)
				{
					// No two cards of a level share a cell.
					Assert.Null(cards[(int)v.x, (int)v.y]);
					cards[(int)v.x, (int)v.y] = new Card((int)v.x, (int)v.y, (int)v.z, "ah");
				}
				TableauUtil.updateTableauCards(cards, false);
				// Every deal must leave at least one free card so the player can start.
				Assert.Contains(TableauUtil.getTableauAsCardList(cards), c => c.isFree);
			}
		}
	}
}
