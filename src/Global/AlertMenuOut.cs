/*
 * Out-of-game menu alert, where setProps only stores the callback. Each action button reports its
 * CallbackType (coins, load game, settings, credits, how-to, tutorial replay) and then calls
 * tweenOff. The clear button and Escape report clearMenu. Unlike AlertMenuIn, it offers load game
 * and tutorial replay but has no restart or quit. The social-page button opens a web page and
 * keeps the menu open.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertMenuOut : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            showGetCoins, showLoadGame, showSettings, credits, howTo, replayTutorial, clearMenu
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
            // Checking for KeyUp makes one Escape release call clearClick once, since OnGUI
            // handles several events each frame.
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


        public void showLoadGame()
        {
            // Reports showLoadGame, which only this menu variant offers.
            if( _callbackFct != null )
                _callbackFct( CallbackType.showLoadGame );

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
            // Opens a fixed external page without calling tweenOff.
            Application.OpenURL( "https://www.facebook.com/examplegamepage/" );
        }


        public void replayTutorialClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.replayTutorial );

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
