/*
 * Shows a message alert whose clear button pulses until the player dismisses it. setProps must run
 * first: it writes the text, stores a required primary callback and an optional secondary one, and
 * starts the pulse. clearClick then reports CallbackType.clear to the primary and then to the
 * secondary if one was set, and finally calls tweenOff from AlertBase. On start, the scene's
 * DarkenPanel image is set to OFF_COLOR.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertFox : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            clear
        };


        //-----------------------------------------------
        //  VARIABLES
        //
        private CallbackDelegate _callbackPrimaryFct;
        /// <summary>
        /// setProps replaces this only when it gets a non-null subCallback, so passing null keeps
        /// any earlier secondary callback.
        /// </summary>
        private CallbackDelegate _callbackSecondaryFct;



        //-----------------------------------------------
        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            // Turn off DarkenPanel color, wait till we drop the message
            GameObject.Find( "DarkenPanel" ).GetComponent<Image>().color = OFF_COLOR;
        }


        //-----------------------------------------------
        //
        public void setProps( string messageText, CallbackDelegate callback, CallbackDelegate subCallback )
        {
            // Set the message text
            this.gameObject.transform.Find( "TextMessage" ).GetComponent<Text>().text = messageText;

            // Set the callback function
            _callbackPrimaryFct = callback;

            // Sub callback
            if( subCallback != null )
                _callbackSecondaryFct = subCallback;

            // Pulse the clear button
            Transform xform = this.gameObject.transform.Find( "ClearButton" ).transform;

            // DOScale with a single float scales every axis to that value. A button at
            // localScale.x 1.0 grows to 1.2 over 0.3 s, and the Yoyo loop with count -1 bounces it
            // back and forth without end.
            xform.DOScale( xform.localScale.x * 1.2f, 0.3f ).
                  SetLoops( -1, LoopType.Yoyo ).
                  SetEase( Ease.Linear ).
                  SetUpdate( UpdateType.Normal, true );  // true makes the tween independent of Time.timeScale
        }


        public void clearClick()
        {
            // There is no null check here, so setProps must have received a non-null callback
            // before the clear button is clicked.
            _callbackPrimaryFct( CallbackType.clear );

            if( _callbackSecondaryFct != null )
                _callbackSecondaryFct( CallbackType.clear );

            tweenOff();
        }
    }
}
