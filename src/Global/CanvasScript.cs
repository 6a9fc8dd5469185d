/*
 * Builds the game's pop-up alerts and short notification banners under the object named
 * AlertCanvas in response to EventManager events. Awake loads every prefab from Resources and
 * subscribes each handler to its GlobalEvent. Each handler receives two untyped arguments and
 * casts them to what it needs. Alerts share one slot, _slide: clearUp destroys the open alert
 * before a new one is made, so at most one is shown, and each is wired to a Controller callback.
 * Banners are kept out of that slot, so several can overlap, and each destroys itself after its
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace Global {
	public class CanvasScript : MonoBehaviour {

		Model _model;

		GameObject _menuAlertSource;			
		GameObject _rateMeAlertSource;
		GameObject _genericAlertSource;
		GameObject _foxAlertSource;
		GameObject _notificationSource;
		GameObject _notificationRedSource;
		GameObject _settingsAlertSource;

		/// <summary>
		/// Holds the single open alert. Every show handler except the two notification ones
		/// replaces it rather than stacking a second alert.
		/// </summary>
		GameObject _slide;

		bool _hasOpenedTheCoinsMenuThisSession = false;

		void Awake () {

			_menuAlertSource = Resources.Load ("global prefabs/MenuAlertContainer2") as GameObject;
			_rateMeAlertSource = Resources.Load ("global prefabs/RateMeAlertContainer") as GameObject;
			_genericAlertSource = Resources.Load ("global prefabs/GenericAlertContainer") as GameObject;
			_foxAlertSource = Resources.Load ("global prefabs/FoxAlertContainer2") as GameObject;
			_settingsAlertSource = Resources.Load ("global prefabs/SettingsAlertContainer") as GameObject;
			_notificationSource = Resources.Load ("global prefabs/NotificationPopup") as GameObject;
			_notificationRedSource = Resources.Load ("global prefabs/NotificationPopupRed") as GameObject;

			EventManager.getInstance().startListening(GlobalEvent.SHOW_GENERIC_ALERT, showGenericAlert);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_FOX_ALERT, showFoxAlert);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_MENU, showMenu);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_RATE_ME_ALERT, showRateMeSetup);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_SETTINGS, showSettings);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_NOTIFICATION, showNotification);
			EventManager.getInstance().startListening(GlobalEvent.SHOW_RED_NOTIFICATION, showRedNotification);

			EventManager.getInstance().startListening(GlobalEvent.UPDATE_TEXT, updateText);
		}

		void Start() {

			// showSettings reads hasSound and hasMusic from this model, so SHOW_SETTINGS must not
			// be raised before Start has run.
			_model = Model.getInstance ();
		}

		void showGenericAlert (object data, object data2) {
			
			clearUp();

			string message = (string) data;
			// data is the message text. data2 is an optional caller callback where null means
			// none, and a value of any other type makes the cast throw.
			AlertGeneric.CallbackDelegate callback = data2 == null ? null : (AlertGeneric.CallbackDelegate) data2;

			_slide = Instantiate ( _genericAlertSource, Vector3.zero , Quaternion.identity);
			// Passing false for worldPositionStays keeps the prefab's own RectTransform layout
			// relative to the canvas instead of converting it from the spawn position.
			_slide.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			// The Controller's callback is passed together with the caller's optional one.
			_slide.GetComponent<AlertGeneric>().setProps( message, Controller.getInstance().genericAlertAlertCallback , callback);
		}

		void showFoxAlert (object data, object data2) {
			
			clearUp();

			string message = (string) data;
			AlertFox.CallbackDelegate callback = data2 == null ? null : (AlertFox.CallbackDelegate) data2;

			_slide = Instantiate ( _foxAlertSource, Vector3.zero , Quaternion.identity);
			_slide.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertFox>().setProps( message, Controller.getInstance().foxAlertAlertCallback , callback);
		}

		void showMenu (object data, object data2) {

			clearUp ();

			// This is an unboxing, so data must be a boxed bool, and null throws.
			bool inGame = (bool) data;

			_slide = Instantiate ( _menuAlertSource, Vector3.zero , Quaternion.identity);
			_slide.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertMenu>().setProps( Controller.getInstance().menuAlertCallback, inGame);
		}

		void showRateMeSetup (object data, object data2) {

			clearUp ();
				
			_slide = Instantiate ( _rateMeAlertSource, Vector3.zero , Quaternion.identity);
			_slide.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertRateMe>().setProps(Controller.getInstance().rateMeAlertCallback);
		}

		void showSettings (object data, object data2) {

			clearUp ();

			_slide = Instantiate ( _settingsAlertSource, Vector3.zero , Quaternion.identity);
			_slide.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			// Sound and music flags are passed as ints, which AlertSettings treats as on only when
			// equal to 1.
			_slide.GetComponent<AlertSettings>().setProps(Controller.getInstance().settingsAlertCallback, _model.hasSound, _model.hasMusic, Application.platform == RuntimePlatform.IPhonePlayer);
		}

		void showNotification (object data, object data2) {

			string messageText = (string) data;
			// data is the banner text. data2 is a boxed bool that picks the top band or the lower
			// band of the canvas.
			bool offsetUp = (bool) data2;

			GameObject notification = Instantiate (_notificationSource);
			notification.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			notification.GetComponentInChildren<Text> ().text = messageText;

			// Anchors span -0.1 to 1.1 across, reaching 10% past each side of the canvas.
			// Vertically they cover 0.89 to 0.93 of the height when offsetUp is true, and 0.265 to
			// 0.305 otherwise.
			notification.GetComponent<RectTransform> ().anchorMin  = offsetUp ? new Vector2 (-0.1f, 0.89f) : new Vector2 (-0.1f, 0.265f) ;
			notification.GetComponent<RectTransform> ().anchorMax  = offsetUp ? new Vector2 (1.1f, 0.93f) : new Vector2 (1.1f, 0.305f) ;

			// Entry: slides 3 units (down in the top band, up in the lower one) while the image
			// fades in from transparent over 0.15 s.
			notification.GetComponent<RectTransform> ().DOAnchorPosY ( offsetUp ? -3f : 3f, 0.15f, false);

			notification.GetComponent<Image> ().DOFade(0, 0);
			notification.GetComponent<Image> ().DOFade( 1f, 0.15f);
			// Exit: after 2 s it moves on to 6 units in the same direction and fades out over 0.15
			// s.
			notification.GetComponent<RectTransform> ().DOAnchorPosY ( offsetUp ? -6f : 6f, 0.15f, false).SetDelay(2);
			notification.GetComponent<Image> ().DOFade( 0f, 0.15f).SetDelay(2);

			// Destroys the banner at 2.15 s, once the 0.15 s fade-out that starts at 2 s has
			// finished.
			DOVirtual.DelayedCall (2.15f , () => {
				Destroy (notification);
			});
		}

		/// <summary>
		/// Uses the same layout and timing as showNotification with the red prefab, so both methods
		/// must change together to keep the two banner styles alike.
		/// </summary>
		void showRedNotification (object data, object data2) {

			string messageText = (string) data;
			bool offsetUp = (bool) data2;

			GameObject notification = Instantiate (_notificationRedSource);
			notification.transform.SetParent( GameObject.Find("AlertCanvas").transform, false);
			notification.GetComponentInChildren<Text> ().text = messageText;

			notification.GetComponent<RectTransform> ().anchorMin  = offsetUp ? new Vector2 (-0.1f, 0.89f) : new Vector2 (-0.1f, 0.265f) ;
			notification.GetComponent<RectTransform> ().anchorMax  = offsetUp ? new Vector2 (1.1f, 0.93f) : new Vector2 (1.1f, 0.305f) ;

			notification.GetComponent<RectTransform> ().DOAnchorPosY ( offsetUp ? -3f : 3f, 0.15f, false);

			notification.GetComponent<Image> ().DOFade(0, 0);
			notification.GetComponent<Image> ().DOFade( 1f, 0.15f);
			notification.GetComponent<RectTransform> ().DOAnchorPosY ( offsetUp ? -6f : 6f, 0.15f, false).SetDelay(2);
			notification.GetComponent<Image> ().DOFade( 0f, 0.15f).SetDelay(2);

			// This delay is tied to the 2 s wait plus the 0.15 s fade above, so changing either
			// timing means changing it too.
			DOVirtual.DelayedCall (2.15f , () => {
				Destroy (notification);
			});
		}

		/// <summary>
		/// Subscribed to UPDATE_TEXT in Awake, but the body is empty, so that event has no effect
		/// here.
		/// </summary>
		public void updateText (object data, object data2) {
		}

		/// <summary>
		/// Unity defers Destroy to the end of the frame, so the old alert still exists while its
		/// replacement is created in the same call.
		/// </summary>
		private void clearUp () {
			
			if (_slide != null) {
				
				Destroy (_slide);
			}
		}
	}
}
