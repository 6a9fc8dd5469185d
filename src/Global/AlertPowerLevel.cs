/*
 * Explains the player's Power Level and holds a hidden trigger. setProps stores the callback and
 * builds the message from the level. OK reports CallbackType.ok and calls tweenOff. Clicking the
 * text counts taps, and the tenth tap reports debugToolsActivate and calls tweenOff. There is no
 * Escape handling.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertPowerLevel : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            ok, debugToolsActivate
        };


        //-----------------------------------------------
        //  VARIABLES
        //
        private CallbackDelegate    _callbackFct;
        /// <summary>
        /// Starts at 0 for each instance and is never reset, so the count carries over across
        /// setProps calls.
        /// </summary>
        private int                 _textClickCount;



        //------------------------------------------------
        //
        protected override void Awake()
        {
            base.Awake();
        }


        //-----------------------------------------------
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }


        //-----------------------------------------------
        //
        public void setProps( CallbackDelegate callback, int powerLevel )
        {
            // Set the callback function
            _callbackFct = callback;

            // Set the message
            string msg = "Your current Power Level is " + powerLevel + ", which means you start each Realm with " + powerLevel + " Magic Points to spend on spells.";
            // With powerLevel 5, the first sentence reads "Your current Power Level is 5, ...
            // start each Realm with 5 Magic Points". These lines add two more paragraphs after
            // blank lines.
            msg += "\n\nIncrease your Power Level by completing Realms for the first time, and again on Hard and Expert difficulty.";
            msg += "\n\nIncreasing your Power Level also unlocks new spells, increases the maximum Bonus Bank, and earns 1 Coin for every 3 level-ups.";

            this.gameObject.transform.Find( "TextMessage" ).GetComponent<Text>().text = msg;
		}


        public void textClick()
        {
            _textClickCount++;
            // The test is equality, not greater-or-equal, so only the tenth click fires. An
            // eleventh click on the same instance does nothing.
            if( _textClickCount == 10 )
            {
                if( _callbackFct != null )
                    _callbackFct( CallbackType.debugToolsActivate );

                tweenOff();
            }
        }


        public void okClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.ok );

            tweenOff();
        }
    }
}
