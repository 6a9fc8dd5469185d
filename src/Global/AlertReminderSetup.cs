/*
 * Lets the player pick one of three reminder options or decline. setProps stores the callback.
 * Each button reports CallbackType.time with a number, 1, 2 or 3 for the time buttons and 0 for
 * no, and then calls tweenOff. The callback receives the type and the number in one call. There is
 * no Escape handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Global
{ 
    public class AlertReminderSetup : AlertBase
    {
        /// <summary>
        /// The int carries the chosen option. Receivers must tell 0, the refusal, apart from the
        /// choices 1 to 3.
        /// </summary>
        public delegate void CallbackDelegate( CallbackType param, int time );

        public enum CallbackType
        {
            time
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
        //
        public void setProps( CallbackDelegate callback )
        {
            // Set the callback function
            _callbackFct = callback;
        }


        public void time1Click()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.time, 1 );

            tweenOff();
        }


        public void time2Click()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.time, 2 );

            tweenOff();
        }


        public void time3Click()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.time, 3 );

            tweenOff();
        }


        public void noClick()
        {
            // 0 marks the refusal, and it shares CallbackType.time with the real choices.
            if( _callbackFct != null )
                _callbackFct( CallbackType.time, 0 );

            tweenOff();
        }
    }
}
