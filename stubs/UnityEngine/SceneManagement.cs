// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a load takes effect at the
// next frame; every object not kept with DontDestroyOnLoad is destroyed, then the builder that the
// host registered for the scene creates its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		private static string _active = "";
		internal static string _pending;

		/// <summary>Registers the code that creates a scene's objects (not a Unity API).</summary>
		public static void registerSceneBuilder(string sceneName, Action builder) { _builders[sceneName] = builder; }

		public static void LoadScene(string sceneName) { _pending = sceneName; }

		public static Scene GetActiveScene() { return new Scene { name = _active }; }

		internal static void loadPending()
		{
			string sceneName = _pending;
			_pending = null;
			Engine.unloadScene(false);
			_active = sceneName;
			Engine.build(_builders[sceneName]);
		}
	}
}
