using System.Collections.Generic;
using UnityEngine;

namespace Global
{
	/// <summary>
	/// One level: its difficulty (0 to 7), background sprite name and tableau, each card's x, y and z.
	/// The board has room for every x and y of the tableau.
	/// </summary>
	public class Level
	{
		private int _diffRating;
		private string _background;
		private List<Vector3> _tableau;
		private bool _isFinished = false;

		public Level(int diffRating, string background, List<Vector3> tableau)
		{
			_diffRating = diffRating;
			_background = background;
			_tableau = tableau;
		}

		public int diffRating { get { return _diffRating; } }
		public string background { get { return _background; } }
		public List<Vector3> tableau { get { return _tableau; } }
		public int tableauLength { get { return _tableau.Count; } }
		public bool isFinished { get { return _isFinished; } set { _isFinished = value; } }

		public int boardWidth { get { return extent(true); } }
		public int boardHeight { get { return extent(false); } }

		private int extent(bool isWidth)
		{
			int size = 0;
			foreach (Vector3 v in _tableau)
			{
				size = System.Math.Max(size, (int)(isWidth ? v.x : v.y) + 1);
			}
			return size;
		}
	}
}
