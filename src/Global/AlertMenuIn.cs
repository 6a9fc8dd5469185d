/*
 * In-game menu alert with a fixed set of buttons, where setProps only stores the callback. Each
 * action button reports its CallbackType (coins, settings, credits, how-to, restart level, quit)
 * and then calls tweenOff. The clear button and Escape report clearMenu. The social-page button
 * opens a web page without closing the menu. Unlike AlertMenu, it hides or relabels nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertMenuIn : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            showGetCoins, showSettings, quitGame, restartLevel, credits, howTo, clearMenu
        };


        //-----------------------------------------------
        //  VARIABLES
        //
        private CallbackDelegate _callbackFct;



        //-----------------------------------------------
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }


        //-----------------------------------------------
        //  KEYBOARD INPUT
        //
        void OnGUI()
        {
            // Checking for KeyUp makes one Escape release trigger clearClick once among OnGUI's
            // several event passes per frame.
            if( Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp )
                clearClick();
        }


        //-----------------------------------------------
        //
        public void setProps( CallbackDelegate callback )
        {
            // Set the callback functions
            _callbackFct = callback;
        }



        public void showGetCoins()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.showGetCoins );

            tweenOff();
        }


        public void showSettings()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.showSettings );

            tweenOff();
        }


        public void showCredits()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.credits );

            tweenOff();
        }


        public void showHowTo()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.howTo );

            tweenOff();
        }


        public void showFacebook()
        {
            // Opens a fixed external page and skips tweenOff, so the menu stays up.
            Application.OpenURL( "https://www.facebook.com/examplegamepage/" );
        }


        public void restartLevel()
        {
            // Reports restartLevel; this enum has no separate restart value.
            if( _callbackFct != null )
                _callbackFct( CallbackType.restartLevel );

            tweenOff();
        }


        public void quitGame()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.quitGame );

            tweenOff();
        }


        public void clearClick()
        {
            // Reached from both the clear button and Escape, and reports clearMenu.
            if( _callbackFct != null )
                _callbackFct( CallbackType.clearMenu );

            tweenOff();
        }
    }
}
