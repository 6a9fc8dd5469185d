/*
 * Plain message alert. setProps writes the text and stores a primary callback plus an optional
 * secondary one. clearClick reports CallbackType.clear to the primary, then to the secondary if
 * set, and then calls tweenOff. It follows the same flow as AlertFox, without the pulsing button
 * or the panel darkening.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Global
{ 
    public class AlertGeneric : AlertBase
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
        /// A null subCallback in setProps leaves this field unchanged.
        /// </summary>
        private CallbackDelegate _callbackSecondaryFct;


        //-----------------------------------------------
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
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

        }


        public void clearClick()
        {
            // This call has no null check, so setProps needs a non-null callback before clear is
            // clicked.
            _callbackPrimaryFct( CallbackType.clear );

            if( _callbackSecondaryFct != null )
                _callbackSecondaryFct( CallbackType.clear );

            tweenOff();
        }
    }
}
