/*
 * Yes/no rating prompt. setProps stores the callback; yes reports ok and no reports cancel. Both
 * then call tweenOff, even without a callback. There is no Escape handler, so one of the buttons
 * must be used to dismiss it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Global
{ 
    public class AlertRateMe : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            ok, cancel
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


        public void yesClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.ok );

            tweenOff();
        }


        public void noClick()
        {
            // The callback runs before tweenOff, so the receiver handles the refusal while the
            // prompt is still present.
            if( _callbackFct != null )
                _callbackFct( CallbackType.cancel );

            tweenOff();
        }
    }
}
