/*
 * Builds each scene's object tree in code from small helpers: make creates a named object with
 * components under an optional parent, and image, text and button add an Image, a Text or a
 * clickable Image to it. launch registers three builders with SceneManager by name and builds the
 * persistent Global root inside Engine.build. Each builder creates its views and a controller
 * whose methods become button listeners, and ends with the scene's Init object, the last object it
 * makes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Unity's part: the persistent global objects and the objects of the start, main and tutorial
	/// scenes, created in the order that gives the Awake and Start order the scripts rely on.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// A null path gives a null sprite, which leaves an Image blank; a failed load or a
		/// non-sprite asset also yields null through the as cast.
		/// </summary>
		private static Sprite sprite(string path)
		{
			return path == null ? null : Resources.Load(path, typeof(Sprite)) as Sprite;
		}

		/// <summary>
		/// SetParent with false keeps the child's local values, so a new child starts at its
		/// parent's origin.
		/// </summary>
		private static GameObject make(string name, GameObject parent, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// The position is set in world space after parenting, so it does not depend on where the
		/// parent sits.
		/// </summary>
		private static GameObject image(string name, GameObject parent, string spritePath, Vector3 position)
		{
			GameObject go = make(name, parent, typeof(RectTransform), typeof(Image));
			go.GetComponent<Image>().sprite = sprite(spritePath);
			go.transform.position = position;
			return go;
		}

		private static GameObject text(string name, GameObject parent, string value = "")
		{
			GameObject go = make(name, parent, typeof(RectTransform), typeof(Text));
			go.GetComponent<Text>().text = value;
			return go;
		}

		/// <summary>
		/// The button is an image at the world origin; a label adds a child named "Text", and a
		/// null label leaves none.
		/// </summary>
		private static GameObject button(string name, GameObject parent, UnityAction onClick, string label = null, string spritePath = null)
		{
			GameObject go = image(name, parent, spritePath, Vector3.zero);
			go.AddComponent<Button>().onClick.AddListener(onClick);
			if (label != null) text("Text", go, label);
			return go;
		}

		/// <summary>Creates the global objects, kept across scenes, and registers the scene builders.</summary>
		public static void launch()
		{
			// The builders are registered before the global objects exist, so the scene load that
			// the controller's startUp issues can find "tutorial" or "start".
			SceneManager.registerSceneBuilder("start", buildStart);
			SceneManager.registerSceneBuilder("main", buildMain);
			SceneManager.registerSceneBuilder("tutorial", buildTutorial);

			Engine.build(() => {
				GameObject root = make("Global", null);
				// The model is made before the controller, whose Start reads Model.getInstance().
				make("GlobalModel", root, typeof(Global.Model));
				Global.Controller controller = make("GlobalController", root, typeof(Global.Controller)).GetComponent<Global.Controller>();
				make("Main Camera", root, typeof(Camera));
				make("SoundEffectPlayer", root, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
				make("SoundNotePlayer", root, typeof(AudioSource));
				make("SoundMusicPlayer", root, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
				make("GlobalSound", root, typeof(Global.SoundScript));
				make("GlobalCanvasScript", root, typeof(Global.CanvasScript));
				GameObject globalCanvas = make("GlobalCanvas", root, typeof(RectTransform));
				// The controller reference taken above lets the global menu button call menuClick.
				button("MenuButton", globalCanvas, controller.menuClick, "Menu");
				make("GlobalTopCanvas", root, typeof(RectTransform));
				// The whole Global tree, the menu button included, survives later scene loads.
				UnityEngine.Object.DontDestroyOnLoad(root);
			});
		}

		private static void alertCanvas()
		{
			// The darken panel starts with a clear colour, so it hides nothing.
			make("DarkenPanel", null, typeof(RectTransform), typeof(Image)).GetComponent<Image>().color = Color.clear;
			make("AlertCanvas", null, typeof(RectTransform));
		}

		private static void buildStart()
		{
			for (int i = 1; i <= 3; i++)
			{
				make("NewBackground" + i, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = sprite("global prefabs/background/bg" + i);
			}
			make("StartStars", null, typeof(ParticleSystem));
			make("ScrollContainer", null, typeof(Start.ScrollContainerScript));
			GameObject realm = make("RealmContainer", null, typeof(Start.RealmContainerScript));
			// The 40 squares form 5 columns and 8 rows. For example, i = 7 gives x = -2 + 2 = 0
			// and y = 3.5 - 1 × 0.9 = 2.6, and the last square, i = 39, sits at (2, -2.8).
			for (int i = 0; i < 40; i++)
			{
				GameObject square = make("GridSquare" + (i + 1), realm, typeof(SpriteRenderer), typeof(Start.GridSquareSprite));
				square.transform.localPosition = new Vector3(-2f + (i % 5), 3.5f - (i / 5) * 0.9f, 0);
			}

			make("StartModel", null, typeof(Start.Model));
			// The controller exists before the canvas so that the debug buttons can bind its click
			// methods.
			Start.Controller controller = make("StartController", null, typeof(Start.Controller)).GetComponent<Start.Controller>();
			GameObject canvas = make("StartCanvas", null, typeof(RectTransform), typeof(Start.CanvasScript));
			text("InfoText", canvas);
			text("Version", canvas);
			GameObject debugTools = make("DebugTools", canvas, typeof(RectTransform));
			button("GodModeButton", debugTools, controller.godModeClick, "God Mode");
			button("ResetButton", debugTools, controller.resetClick, "Reset");
			button("OverrideButton", debugTools, controller.overrideClick, "Override Save");
			alertCanvas();
			make("StartInit", null, typeof(Start.Init));
		}

		private static void buildMain()
		{
			make("SceneBackground", null, typeof(SpriteRenderer));
			make("CardContainer", null);

			make("MainModel", null, typeof(Main.Model));
			Main.Controller controller = make("MainController", null, typeof(Main.Controller)).GetComponent<Main.Controller>();
			GameObject canvas = make("MainCanvas", null, typeof(RectTransform), typeof(Main.CanvasScript));
			button("StockPile", canvas, controller.onStockDown, null, "main prefabs/cards8/cardback").transform.position = new Vector3(1.8f, -3.6f, 0);
			GameObject activePile = image("ActivePile", canvas, "main prefabs/cards8/cardback", new Vector3(0, -3.6f, 0));
			RectTransform activeRect = (RectTransform)activePile.transform;
			// These anchors span the middle 16% of the width and 8% to 20% of the height.
			activeRect.anchorMin = new Vector2(0.42f, 0.08f);
			activeRect.anchorMax = new Vector2(0.58f, 0.2f);
			image("Activeface", activePile, null, new Vector3(0, -3.6f, 0));
			image("StockFillBar", canvas, null, new Vector3(2.6f, -3.6f, 0));
			text("RemainingText", canvas);
			button("UndoButton", canvas, controller.undoClick, "Undo");
			button("RestartButton", canvas, controller.restartButtonClick, "Restart");
			button("SalvageButton", canvas, controller.emergencyClick, "Salvage");
			alertCanvas();
			make("GameBoard", null, typeof(Main.GameBoardScript));
			make("MainInit", null, typeof(Main.Init));
		}

		private static void buildTutorial()
		{
			Tutorial.Controller controller = make("TutorialController", null, typeof(Tutorial.Controller)).GetComponent<Tutorial.Controller>();
			GameObject canvas = make("TutorialCanvas", null, typeof(RectTransform));
			text("ObjectiveText", canvas);
			UnityAction[] clicks = {
				controller.card01Click, controller.card02Click, controller.card03Click, controller.card04Click, controller.card05Click,
				controller.card06Click, controller.card07Click, controller.card08Click, controller.card09Click, controller.card10Click
			};
			// the faces up at the start; the rest show their backs until the tutorial turns them
			string[] faces = { "6h", "7s", "8d", "kc" };
			// Card01 to Card04 get the faces listed above, and Card05 to Card10 get the card back;
			// each card's click handler comes from the same index in clicks.
			for (int i = 0; i < clicks.Length; i++)
			{
				string face = i < faces.Length ? "main prefabs/cards8/halfhalf01/" + faces[i] : "main prefabs/cards8/cardback";
				GameObject card = button("Card" + (i + 1).ToString("00"), canvas, clicks[i], null, face);
				// The x step is 1.1 per column. For example, i = 6 (Card07) gives x = -2.25 + 1 ×
				// 1.1 = -1.15 and, being past the first five, y = 0.5.
				card.transform.position = new Vector3(-2.25f + (i % 5) * 1.1f, i < 5 ? -1f : 0.5f, 0);
			}
			button("StockPile01", canvas, controller.stockClick, null, "main prefabs/cards8/cardback").transform.position = new Vector3(1.8f, -3.6f, 0);
			image("ActiveCard", canvas, "main prefabs/cards8/halfhalf01/5c", new Vector3(0, -3.6f, 0));
			button("RestartButton", canvas, controller.restartClicked, "Restart");
			alertCanvas();
			make("TutorialInit", null, typeof(Tutorial.Init));
		}
	}
}
