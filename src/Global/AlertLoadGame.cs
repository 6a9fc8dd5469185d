/*
 * Asks whether to load a game, showing a message set by setProps. OK reports CallbackType.load,
 * and Cancel or Escape reports CallbackType.cancel, to the stored callback. Both then call
 * tweenOff, and they still do so when no callback is stored.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Global
{
    public class AlertLoadGame : AlertBase
    {
        public delegate void CallbackDelegate( CallbackType param );

        public enum CallbackType
        {
            load, cancel
        };


        //-----------------------------------------------
        //  VARIABLES
        //
        private CallbackDelegate _callbackFct;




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
        //  KEYBOARD INPUT
        //
        void OnGUI()
        {
            // OnGUI runs for several events per frame, so checking the KeyUp event type makes one
            // Escape release cancel only once.
            if( Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp )
                cancelClick();
        }


        //-----------------------------------------------
        //
        public void setProps( CallbackDelegate callback , string msg )
        {
            // Set the callback function
            _callbackFct = callback;

            // Set the message text
            this.gameObject.transform.Find( "TextMessage" ).GetComponent<Text>().text = msg;
        }


        public void okClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.load );

            tweenOff();
        }


        /// <summary>
        /// Escape is routed here, so dismissing with the keyboard and pressing the Cancel button
        /// report the same cancel result.
        /// </summary>
        public void cancelClick()
        {
            if( _callbackFct != null )
                _callbackFct( CallbackType.cancel );

            tweenOff();
        }
    }
}
