/*
 * Holds a static instance that Awake sets and getInstance returns.
 */
using UnityEngine;

namespace Start
{
	public class Model : MonoBehaviour
	{
		private static Model _instance = null;

		public static Model getInstance()
		{
			return _instance;
		}
		
		private void Awake()
		{
			_instance = this;
		}
	}
}
