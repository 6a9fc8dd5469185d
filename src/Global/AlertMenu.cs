/*
 * Menu alert used both during play and outside it. setProps stores one callback and hides or
 * relabels buttons depending on inGame. Each menu button reports its own CallbackType and then
 * calls tweenOff. The clear button and Escape report clearMenu. The social-page button only opens
 * a web page and leaves the menu open.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertMenu : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            restart, showGetCoins, quitGame, showSettings, credits, howTo, replayTutorial, clearMenu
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
            // Requiring the KeyUp event type means one Escape release dismisses the menu once,
            // even though OnGUI makes several event passes per frame.
            if( Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp )
                clearClick();
        }


        //-----------------------------------------------
        //
        public void setProps( CallbackDelegate callback, bool inGame )
        {
            // Set the callback function
            _callbackFct = callback;

            // If we're in-game, move the buttons around...not in menu.
            if( inGame )
            {
                // In game, the tutorial replay is hidden and the restart button is relabelled for
                // the current level. A later call with the other flag value does not undo these
                // changes.
                this.gameObject.transform.Find( "ReplayTutorialButton" ).gameObject.SetActive( false );
                this.gameObject.transform.Find( "RestartButton" ).GetComponentInChildren<Text>().text = "Restart Level";
            }
            else
            {
                // Outside a game, quit and restart are hidden while replay tutorial stays visible.
                this.gameObject.transform.Find( "QuitButton" ).gameObject.SetActive( false );
                this.gameObject.transform.Find( "RestartButton" ).gameObject.SetActive( false );
            }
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
            // Opens a fixed external page through Application.OpenURL and does not call tweenOff.
            Application.OpenURL( "https://www.facebook.com/examplegamepage/" );
        }


        public void restartGame()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.restart );

            tweenOff();
        }
        

        public void quitGame()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.quitGame );

            tweenOff();
        }


        public void replayTutorialClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.replayTutorial );

            tweenOff();
        }


        public void clearClick()
        {
            // Escape and the clear button both end here and report clearMenu, which is separate
            // from the action types.
            if( _callbackFct != null )
                _callbackFct( CallbackType.clearMenu );

            tweenOff();
        }
    }
}
