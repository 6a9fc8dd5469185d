using UnityEngine;

//this class fires ON SCENE START and starts up the Controller
namespace Main {
	public class Init : MonoBehaviour {
		private Controller _controller;
		private Model _model;
		
		void Awake () {
			
		} //EO Awake	
		
		void Start () {
			//init class references
			_model = Model.getInstance();
			_controller = Controller.getInstance();
			
			//adjust card width for wider aspect ratio screens
			float screenRatio = (float)Screen.width / (float)Screen.height;
			// Screens at 0.7 width-to-height or wider get smaller cards. Example: 1080x1920 gives
			// 0.5625, so 0.99 is used; 1536x2048 gives 0.75, so 0.85 is used.
			float screenRatioMultiplier = screenRatio >= 0.7f ? 0.85f : 0.99f;
			// Eight cards fit across the screen unit width after the multiplier. This must be set
			// before startUp so the controller sees the final size.
			_model.cardWidthSize = Global.UIConfig.SCREEN_UNIT_WIDTH * screenRatioMultiplier / 8f;
			
			Debug.Log("Main.Init start. _model.cardWidthSize: " + _model.cardWidthSize);
			_controller.startUp();
		} //EO Start


	} //EO Init
} //EO namespace
