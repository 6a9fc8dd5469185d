/*
 * Calls Controller.startUp from Start, after every Awake has already set the controller instance.
 */
using UnityEngine;

namespace Start
{
	public class Init : MonoBehaviour
	{
		private Controller _controller;

		private void Awake()
		{

		}

		// Use this for initialization
		private void Start()
		{
			_controller = Controller.getInstance();
			_controller.startUp();
		}
	}
}
