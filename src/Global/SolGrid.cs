using System.Collections.Generic;

namespace Global
{
	/// <summary>
	/// One page of levels on the start screen, with the level being played.
	/// </summary>
	public class SolGrid
	{
		private List<Level> _levels = new List<Level>();
		private int _currentLevelNum = 0;

		public List<Level> levels { get { return _levels; } }
		public int currentLevelNum { get { return _currentLevelNum; } }

		public Level getCurrentLevel()
		{
			return _levels[_currentLevelNum];
		}

		public void jumpToLevel(int levelNum)
		{
			_currentLevelNum = levelNum;
		}

		public bool isComplete()
		{
			foreach (Level level in _levels)
			{
				if (!level.isFinished)
				{
					return false;
				}
			}
			return true;
		}
	}
}
