/*
 * Defines an event type that carries one payload of type System.Object, so each listener gets a
 * single untyped argument and must cast it to whatever type the sender put there. The static
 * string fields name the kinds of message the event can carry. Each holds readable text with
 * spaces, and only that exact text tells one kind from another.
 */
using UnityEngine.Events;

namespace Main {
	//custom event type used throughout the application
	//used for sending events from view to controller, throughout command classes OR between models/views
	public class MainEvent:UnityEvent<System.Object> {
		/// <summary>
		/// Every value here differs from the others. If two names shared the same text, those two
		/// kinds could not be told apart when compared as strings.
		/// </summary>
		public static string RESET_BOARD = "reset board";
		public static string ADD_CARD_AT = "add card at";
		public static string REMOVE_CARD_AT = "remove card at";
		public static string REMOVE_AND_BURST_CARD_AT = "remove and burst card at";
		public static string REDRAW_CARDS = "redraw cards";
		public static string REDRAW_CARD_AT = "redraw card at";
		public static string SET_LOCK_CARDS = "set lock cards";
		public static string PULSE_START_CARD_AT = "pulse start card at";
		public static string PULSE_STOP_CARD_AT = "pulse stop card at";
		public static string PARTICLE_BURST_CARD_AT = "particle burst card at";
		public static string SHAKE_CARD_AT = "shake card at";
		public static string BLITZ_CARDS = "blitz cards";
		public static string REVEAL_CARDS = "reveal cards";
		public static string RANDOMIZE_CARDS = "randomize cards";
		public static string JUMBLE_CARDS = "jumble cards";
		/// <summary>
		/// These three share the same opening words and differ only at the end, so the full text
		/// must be compared, not just a prefix.
		/// </summary>
		public static string ANIMATE_TABLEAU_START = "animate tableau start";
		public static string ANIMATE_TABLEAU_CARD_TO_ACTIVE = "animate tableau card to active";
		public static string ANIMATE_STOCK_CARD_TO_ACTIVE = "animate stock card to active";
		public static string SHAKE_CAMERA = "shake camera";
		public static string SHOW_LEVEL_COMPLETE_ALERT = "show level complete alert";
		public static string SHOW_SALVAGE_ALERT = "show salvage alert";
		public static string SHOW_UNLOCK_BANK_ALERT = "show unlock bank alert";
		public static string SHOW_UNDO_ALERT = "show undo alert";
		public static string SHOW_WHEEL_SPIN_ALERT = "show wheel spin alert";
		public static string SHOW_RESTART_ALERT = "show restart alert";
		public static string SHOW_POWER_PLAY_ALERT = "show power play alert";
		public static string SHOW_RECHARGE_ALERT = "show recharge alert";
		public static string CLEAR_COIN_SENSITIVE_ALERTS = "clear coin sensitive alerts";
		public static string UPDATE_REMAINING = "update remaining";
		public static string FLASH_REMAINING = "flash remaining";
		public static string UPDATE_BUTTONS = "update buttons";
		public static string HIDE_STOCK_PILE = "hide stock pile";
		public static string SET_UNDO_PULSE = "set undo pulse";
		public static string UPDATE_COMBO_FILL = "update combo fill";
		public static string FLASH_COMBO_PANEL = "flash combo panel";
		public static string REDRAW_ACTIVE_CARD = "redraw active card";
		public static string FLASH_ACTIVE_CARD = "flash active card";
	}
}
