/*
 * Start-screen canvas. It answers SHOW_START_ALERT by instantiating the level-start alert under
 * AlertCanvas, wired to the Controller's callback. It answers UPDATE_TEXT by rebuilding a row of
 * markers, one per grid, with the current grid marked differently.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Start
{
	public class CanvasScript : MonoBehaviour
	{
		private Global.Model _globalModel;

		private GameObject _startWorldAlertSource;
		private GameObject _slide;
		private Text _infoText;
		
		private void Awake()
		{
			_startWorldAlertSource = Resources.Load ("start prefabs/StartAlertContainer") as GameObject;

			_infoText = GameObject.Find("InfoText").GetComponent<Text>();

			EventManager.getInstance().startListening(StartEvent.SHOW_START_ALERT, showStart);
			EventManager.getInstance().startListening(StartEvent.UPDATE_TEXT, updateText);
		}
		
		private void Start()
		{
			_globalModel = Global.Model.getInstance();

			GameObject.Find("Version").GetComponent<Text>().text = Application.version;
			
			if (_globalModel.showDebugTools)
			{
				GameObject debugTools = GameObject.Find("DebugTools");
				// When debug tools are enabled, the panel is slid to x = 300.
				debugTools.transform.GetComponent<RectTransform>().DOAnchorPosX(300f, 0.1f);
			}
			
		}
		
		private void showStart(System.Object data)
		{
			_slide = Instantiate(_startWorldAlertSource, Vector3.zero, Quaternion.identity);
			// Passing false keeps the prefab's local layout values instead of its world position.
			_slide.transform.SetParent(GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertStart>().setProps(_globalModel.currentGrid.getCurrentLevel(), Controller.getInstance().startAlertCallback, 
				_globalModel.currentGrid.currentLevelNum + 1);
		}

		public void updateText(System.Object data)
		{
			int currentGridIndex = _globalModel.grids.IndexOf(_globalModel.currentGrid);
			
			string str = string.Empty;
			// One size-24 marker per grid: with three grids and the second current, the row has
			// three markers and only the middle one differs.
			for (int i = 0; i < _globalModel.grids.Count; i++)
			{
				if (_globalModel.currentGrid == _globalModel.grids[i])
				{
					str += "<size=24>8</size>";
				}
				else
				{				
					str += "<size=24>9</size>";				
				}
			}
			_infoText.text = str;
		}
	}
}
