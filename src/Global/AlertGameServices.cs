/*
 * Shows a game-services panel for signing in or out, opening leaderboards or achievements, and
 * toggling automatic sign-in. setProps stores one callback and sets up the controls from three
 * flags. Sign-in/out, the auto toggle, and the clear button or Escape each report a CallbackType
 * to that callback. Only sign-in/out and clear then call tweenOff. The leaderboard and achievement
 * buttons go straight to Unity's Social API and leave the panel open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Global
{


    public class AlertGameServices : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            signInOut, autoSignIn, clear
        }


        //-----------------------------------------------
        //  VARIABLES
        //
        private CallbackDelegate _callbackPrimaryFct;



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
            // OnGUI can run several times per frame for different events. Matching the KeyUp type
            // makes one Escape release call clearClick once, not again for the key-down event.
            if( Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp )
                clearClick();
        }


        //-----------------------------------------------
        //
        public void setProps( CallbackDelegate callback, bool hasGameServices, bool isSignedIn, bool shouldAutoSignIn )
        {
            // Set the auto-signin dependent upon the player preference setting
            this.gameObject.transform.Find( "AutoToggle" ).GetComponent<Toggle>().isOn = shouldAutoSignIn;

            // Set the callback function
            _callbackPrimaryFct = callback;

            // Setup game services UI
            if( !hasGameServices )
            {
                // With no game services, the sign-in, leaderboard, achievement and auto-toggle
                // controls are all disabled, and the label reads "Sign In". The clear path stays
                // untouched.
                this.gameObject.transform.Find( "SignInOutButton" ).GetComponent<Button>().interactable = false;
                this.gameObject.transform.Find( "SignInOutButton" ).GetComponentInChildren<Text>().text = "Sign In";
                this.gameObject.transform.Find( "LeaderBoardButton" ).GetComponent<Button>().interactable = false;
                this.gameObject.transform.Find( "AchievementsButton" ).GetComponent<Button>().interactable = false;
                this.gameObject.transform.Find( "AutoToggle" ).GetComponent<Toggle>().interactable = false;
            }
            else if( isSignedIn )
            {
                // When signed in, only the label changes. The other controls keep whatever
                // interactable state they already have.
                this.gameObject.transform.Find( "SignInOutButton" ).GetComponentInChildren<Text>().text = "Sign Out";
            }
            else
            {
                // With services present but signed out, sign-in stays usable while leaderboards
                // and achievements are disabled.
                this.gameObject.transform.Find( "SignInOutButton" ).GetComponentInChildren<Text>().text = "Sign In";
                this.gameObject.transform.Find( "LeaderBoardButton" ).GetComponent<Button>().interactable = false;
                this.gameObject.transform.Find( "AchievementsButton" ).GetComponent<Button>().interactable = false;
            }
        }


        //----------------------------------------------------
        public void onSignInAutoChange( bool setting )
        {
            // The toggle's new value is not passed on, so the callback learns only that the auto
            // sign-in setting changed.
            if( _callbackPrimaryFct != null )
                _callbackPrimaryFct( CallbackType.autoSignIn );
        }


        public void leaderboardsClick()
        {
            // This does not call tweenOff, so the panel stays open while the platform UI is shown.
            Social.ShowLeaderboardUI();
        }


        public void achievementsClick()
        {
            Social.ShowAchievementsUI();
        }


        public void onSignInOut()
        {
            if( _callbackPrimaryFct != null )
                _callbackPrimaryFct( CallbackType.signInOut );

            // The callback runs before tweenOff, so the receiver acts on the sign-in request while
            // this panel is still present.
            tweenOff();
        }


        public void clearClick()
        {
            if( _callbackPrimaryFct != null )
                _callbackPrimaryFct( CallbackType.clear );

            tweenOff();
        }
    }
}
