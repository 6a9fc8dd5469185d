/*
 * Holds the state of the level in play as plain get/set properties with no logic of their own.
 * Other main-scene scripts share it through getInstance, which returns whichever Model ran Awake
 * most recently and is null before any has.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
	/// <summary>
	/// State of the level being played: the deck, the tableau, the active card, the stock and the
	/// combo counters. A per-scene singleton that Awake sets.
	/// </summary>
	public class Model : MonoBehaviour
	{
		private static Model _instance = null;

		// rank then suit: a 2-9 t j q k, clubs diamonds hearts spades
		public static string[] DEFAULT_CARDS = {
			"ac", "2c", "3c", "4c", "5c", "6c", "7c", "8c", "9c", "tc", "jc", "qc", "kc",
			"ad", "2d", "3d", "4d", "5d", "6d", "7d", "8d", "9d", "td", "jd", "qd", "kd",
			"ah", "2h", "3h", "4h", "5h", "6h", "7h", "8h", "9h", "th", "jh", "qh", "kh",
			"as", "2s", "3s", "4s", "5s", "6s", "7s", "8s", "9s", "ts", "js", "qs", "ks"
		};

		/// <summary>
		/// No field is initialised here, so the deck, cards, activeCard and strings stay null and
		/// the counters stay zero until another script assigns them.
		/// </summary>
		private float _cardWidthSize;
		private List<string> _deck;
		private int _maxStockCount;
		private Card[,] _cards;
		private Card _activeCard;
		private string _activeCardActualStr;
		private bool _lockInterface;
		private int _comboCounter;
		private int _streakCounter;
		private int _bestStreak;
		private int _stockCardsUsed;
		private string _undoCardStr;

		public float cardWidthSize { get { return _cardWidthSize; } set { _cardWidthSize = value; } }
		public List<string> deck { get { return _deck; } set { _deck = value; } }
		public int maxStockCount { get { return _maxStockCount; } set { _maxStockCount = value; } }
		public Card[,] cards { get { return _cards; } set { _cards = value; } }
		public Card activeCard { get { return _activeCard; } set { _activeCard = value; } }
		public string activeCardActualStr { get { return _activeCardActualStr; } set { _activeCardActualStr = value; } }
		public bool lockInterface { get { return _lockInterface; } set { _lockInterface = value; } }
		public int comboCounter { get { return _comboCounter; } set { _comboCounter = value; } }
		public int streakCounter { get { return _streakCounter; } set { _streakCounter = value; } }
		public int bestStreak { get { return _bestStreak; } set { _bestStreak = value; } }
		public int stockCardsUsed { get { return _stockCardsUsed; } set { _stockCardsUsed = value; } }
		public string undoCardStr { get { return _undoCardStr; } set { _undoCardStr = value; } }

		public static Model getInstance()
		{
			return _instance;
		}

		/// <summary>
		/// In buildMain the MainModel object is created before MainController, so getInstance
		/// already returns this model when the controller and later objects of the scene start.
		/// </summary>
		private void Awake()
		{
			_instance = this;
		}
	}
}
