// The start: does Unity's part for the game's scripts. It builds each scene's objects when
// SceneManager loads it, wires the fields the scripts read, and delivers typed commands:
//   press NAME       OnMouseDown + OnMouseUp on an object (menu, pack, level and paging buttons)
//   click NAME       a UI button: its handler on its object
//   drag NAME DX DY  drag a block by DX, DY board units
//   wait SECONDS     let game time pass
//   show             the active scene, the board, every visible text and image, the open popups
//                    and panels
//   quit
// Each action is followed by one second of game time, for animations and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Reads one command per input line until input ends or a quit command makes Command return
	/// false; nothing else is printed unless a command asks for it.
	/// </summary>
	public static void Main ()
	{
		Scenes.Start ();
		string line;
		while ((line = Console.ReadLine ()) != null && Scenes.Command (line)) {
		}
	}
}

public static class Scenes
{
	/// <summary>
	/// Every object made through Panel, hidden or not, so Show can list the open ones. Objects
	/// destroyed by a scene change test false under Unity's object comparison, and Build prunes
	/// them before adding the new scene's panels.
	/// </summary>
	static readonly HashSet<GameObject> panels = new HashSet<GameObject> ();

	static Scenes ()
	{
		// The static constructor runs on the first use of Scenes, which is the Start call, so this
		// handler is in place before the first LoadScene. Build therefore runs for every scene
		// loaded, the first one included.
		SceneManager.sceneLoaded += (scene, mode) => Build (scene.name);
	}

	public static void Start ()
	{
		SceneManager.LoadScene ("Main-Menu");
		// The first load gets the same second a command gets. BeginScenceController's Start may
		// switch to Tutorial on a first launch, so the first scene seen is not always the menu.
		Host.Run (1f);
	}

	/// <summary>Carries out one typed command; false on quit.</summary>
	public static bool Command (string line)
	{
		string[] words = line.Trim ().Split (' ');
		// drag takes a one-word name, as block objects are named by their id (for example "3"),
		// followed by two numbers. Every other command joins the rest of the line with single
		// spaces, so "press Relax Mode Button" targets "Relax Mode Button".
		string name = words [0] == "drag" ? words [1] : string.Join (" ", words.Skip (1));
		// GameObject.Find returns only active objects, so anything under a hidden panel cannot be
		// pressed or clicked until that panel is shown.
		GameObject target = GameObject.Find (name);
		switch (words [0]) {
		case "press":
			if (target) {
				target.SendMessage ("OnMouseDown");
				target.SendMessage ("OnMouseUp");
			}
			break;
		case "click":
			Button button = target ? target.GetComponent<Button> () : null;
			// A button with interactable false is skipped without a message, but the trailing
			// second still passes. Reset and undo start out this way.
			if (button && button.interactable) {
				button.onClick.Invoke ();
			}
			break;
		case "drag":
			if (target) {
				// The pointer starts at the block's centre in world units and moves by DX, DY, so
				// the handlers see the whole offset in a single OnMouseDrag. With one board unit
				// per cell (see GetBlockPosition), "drag 3 2 0" asks block 3 to go two cells
				// right.
				Input.mousePosition = target.transform.position;
				target.SendMessage ("OnMouseDown");
				Input.mousePosition += new Vector3 (float.Parse (words [2]), float.Parse (words [3]), 0);
				target.SendMessage ("OnMouseDrag");
				target.SendMessage ("OnMouseUp");
			}
			break;
		case "wait":
			// wait and show return here, so they skip the missing-object message and the extra
			// second below.
			Host.Run (float.Parse (words [1]));
			return true;
		case "show":
			Show ();
			return true;
		case "quit":
			return false;
		default:
			Console.WriteLine ("commands: press NAME, click NAME, drag NAME DX DY, wait SECONDS, show, quit");
			return true;
		}
		// Reached only by press, click and drag. A click on an object that exists but has no
		// Button prints nothing.
		if (!target) {
			Console.WriteLine ("no active object or button named '" + name + "'");
		}
		Host.Run (1f);
		return true;
	}

	static void Show ()
	{
		Console.WriteLine ("scene: " + SceneManager.GetActiveScene ().name);
		GameObject scripts = GameObject.Find ("Scripts");
		// The Levels scene also has a "Scripts" object, but it carries LevelsScene, so the board
		// is printed only on the puzzle screens.
		if (scripts && scripts.GetComponent<BoardScene> ()) {
			GameState state = LevelManager.instance.selectedGameState;
			Console.WriteLine ("board, blocks named by id (" + string.Join (", ", state.blocks.Select (b => Letter (state, b.id) + " " + b.id)) + "):");
			for (int y = 0; y < GameState.HEIGHT; y++) {
				// state.state is row-major with 0 for an empty cell, and y = 0 is the top row.
				// With a WIDTH of 6, cell x = 2, y = 1 is index 8.
				Console.WriteLine ("  " + string.Join (" ", Enumerable.Range (0, GameState.WIDTH).Select (x => Letter (state, state.state [y * GameState.WIDTH + x]))));
			}
		}
		foreach (GameObject go in Host.Objects) {
			Text text = go.GetComponent<Text> ();
			if (text) {
				// Line breaks become " | ", so each text stays on one output line.
				Console.WriteLine ("text " + go.name + ": " + text.text.Replace ("\n", " | "));
			}
			Image image = go.GetComponent<Image> ();
			if (image && image.sprite) {
				Console.WriteLine ("image " + go.name + ": " + image.sprite.name);
			}
		}
		// A panel counts as open only while it and all its parents are active.
		Console.WriteLine ("open: " + string.Join (", ", panels.Where (p => p && p.activeInHierarchy).Select (p => p.name)));
	}

	static string Letter (GameState state, int id)
	{
		int index = Array.FindIndex (state.blocks, b => b.id == id);
		// Empty cells print ".", the red block prints "R" and any other block prints a lowercase
		// letter by its index in blocks. The red block also takes an index, so with red at index 0
		// the next block is "b".
		return id == 0 ? "." : id == state.redBlockId ? "R" : "" + (char)('a' + index);
	}

	static void Build (string scene)
	{
		panels.RemoveWhere (p => !p);
		switch (scene) {
		case "Main-Menu":
			Make ("LevelManager").AddComponent<LevelManager> ();
			Make ("BaseService").AddComponent<BaseService> ();
			Make ("HintManager").AddComponent<HintManager> ();
			Make ("Purchaser").AddComponent<Purchaser> ();
			Make ("AdsAdXScript").AddComponent<AdsAdXScript> ();
			Make ("AdsController").AddComponent<AdsController> ();
			GameObject loading = Panel ("LoadingPanel", null, true);
			Label ("LoadingAd", loading.transform, "Loading...");
			// The panel is created active so that LoadingPanel's Awake runs when the component is
			// added. That Awake hides the panel again. The label is added first, so a duplicate
			// destroyed in Awake takes its label with it.
			loading.AddComponent<LoadingPanel> ();
			GameObject sound = Make ("SoundManager");
			SoundManager soundManager = sound.AddComponent<SoundManager> ();
			soundManager.audioSource = sound.AddComponent<AudioSource> ();
			soundManager.clickFx = new AudioClip { name = "click" };
			soundManager.movingFx = new AudioClip { name = "moving" };
			Make ("SceneNavigator").AddComponent<SceneNavigator> ();
			Make ("HistoryManager").AddComponent<HistoryManager> ();
			// Each of these singletons keeps its first copy alive across scenes. On a later return
			// to Main-Menu, the new copies are destroyed by their own Awake.
			Make ("BeginScenceController").AddComponent<BeginScenceController> ();
			Make ("InitMilevanController").AddComponent<InitMilevanController> ();
			Make ("GCMScript").AddComponent<GCMScript> ();
			Make ("AdvizonSDKScript").AddComponent<AdvizonSDKScript> ();
			GameObject store = Make ("Store");
			StoreScene storeScene = store.AddComponent<StoreScene> ();
			storeScene.resultPanel = Panel ("ResultPanel", store.transform).transform;
			storeScene.resultSuccess = Panel ("ResultSuccess", storeScene.resultPanel).transform;
			Label ("ResultText", storeScene.resultSuccess, "Thank you for your purchase!");
			// ResultPanel starts hidden, so this close button cannot be found until a purchase
			// result opens the panel.
			Click ("CloseResultButton", storeScene.resultPanel, () => storeScene.resultPanel.gameObject.SetActive (false));
			Click ("RemoveAdsButton", store.transform, () => Purchaser.instance.BuyRemoveAds ());
			Click ("Hints10Button", store.transform, () => Purchaser.instance.Buy30Hints ());
			Click ("Hints25Button", store.transform, () => Purchaser.instance.Buy70Hints ());
			Click ("Hints125Button", store.transform, () => Purchaser.instance.Buy120Hints ());
			Click ("Hints60Button", store.transform, () => Purchaser.instance.Buy60Hints ());
			Click ("RestoreButton", store.transform, () => Purchaser.instance.RestorePurchases ());
			// Static methods without parameters convert straight to UnityAction.
			Click ("ScreenshotButton", null, BaseService.TakeScreenShot);
			Click ("RateButton", null, BaseService.RateMe);
			Click ("AdvizonOnButton", null, AdvizonSDKScript.TurnOnDG);
			Click ("AdvizonOffButton", null, AdvizonSDKScript.TurnOffDG);
			Make ("Relax Mode Button", null, "Relax Mode Button").AddComponent<CustomizedButton> ();
			Make ("Challenge Mode Button", null, "Challenge Mode Button").AddComponent<CustomizedButton> ();
			break;
		case "Pack":
			foreach (string name in new[] { "Back Button", "Beginner Button", "Intermediate Button", "Advanced Button", "Expert Button" }) {
				Make (name, null, name).AddComponent<CustomizedButton> ();
			}
			break;
		case "Levels":
			LevelsScene levels = Make ("Scripts").AddComponent<LevelsScene> ();
			// Six previews, and each gets its Text before LevelPreview because ShowPage writes the
			// page number into it. On page 1, Preview1 holds order 6 and shows "7".
			levels.levelPreviews = Enumerable.Range (1, 6).Select (i => {
				GameObject preview = Make ("Preview" + i);
				preview.AddComponent<Text> ();
				return preview.AddComponent<LevelPreview> ();
			}).ToArray ();
			Make ("Next Button", null, "Next Button").AddComponent<PagingButton> ();
			Make ("Previous Button", null, "Previous Button").AddComponent<PagingButton> ();
			Make ("Back Button", null, "Back Button").AddComponent<CustomizedButton> ();
			break;
		case "Relax":
			Board (Make ("Scripts").AddComponent<RelaxScene> ());
			break;
		case "Challenge":
			ChallengeScene challenge = Make ("Scripts").AddComponent<ChallengeScene> ();
			// Board must run first: stars, contents and both popup buttons are parented under
			// challenge.congratsMenu, which stays null until Board creates it.
			Board (challenge);
			challenge.rank = Make ("Rank");
			challenge.rank.AddComponent<Image> ();
			challenge.moves = Label ("Moves", null, "").gameObject;
			challenge.records = Label ("Records", null, "").gameObject;
			challenge.stars = Make ("Stars", challenge.congratsMenu.transform);
			challenge.stars.AddComponent<Image> ();
			challenge.contents = Label ("Contents", challenge.congratsMenu.transform, "").gameObject;
			challenge.ratePanel = Panel ("RatePanel").transform;
			Click ("CongratsNextButton", challenge.congratsMenu.transform, challenge.HandleNextSelected);
			Click ("RetryButton", challenge.congratsMenu.transform, challenge.HandleRetrySelected);
			break;
		case "Tutorial":
			Board (Make ("Scripts").AddComponent<TutorialScene> ());
			break;
		}
	}

	/// <summary>The objects every puzzle screen shares, wired as its scene would.</summary>
	static void Board (GameplayScene scene)
	{
		// All of these fields are set during Build, before the component's Start. Start then reads
		// them in Init and SetupLevel, for example hiding blurLayer and congratsMenu.
		scene.loadingTextObject = Label ("LoadingText", null, "Loading...").gameObject;
		scene.blurLayer = Panel ("Blur");
		scene.congratsMenu = Panel ("CongratsPopup");
		Label ("CongratsTitle", scene.congratsMenu.transform, "Congratulations!");
		scene.hintObject = Panel ("Hint");
		// The two returned buttons are kept, because SetupLevel turns their interactable off at
		// the start of each puzzle.
		scene.resetBtn = Click ("ResetButton", null, scene.HandleResetSelected);
		scene.undoBtn = Click ("UndoButton", null, scene.HandleUndoSelected);
		Click ("HintButton", null, scene.HandleHintSelected);
		Click ("RestartButton", null, scene.HandleRestartSelected);
		Click ("PuzzlesButton", null, scene.HandlePuzzlesSelected);
		scene.nextButton = Make ("Next Button", null, "Next Button");
		scene.nextButton.AddComponent<LevelNavigationButton> ().gameplayScene = scene;
		scene.prevButton = Make ("Previous Button", null, "Previous Button");
		scene.prevButton.AddComponent<LevelNavigationButton> ().gameplayScene = scene;
		scene.levelText = Label ("Level", null, "");
		scene.packText = Label ("Pack", null, "");
		scene.packNameImg = Make ("PackName").AddComponent<Image> ();
		// Five sprites, made in this order.
		scene.packNameSpr = Sprites ("beginner", "intermediate", "advanced", "expert", "tutorial");
		scene.hintCountText = Label ("Hints", null, "");
		scene.generalPopup = Panel ("GeneralPopup");
		scene.generalPopupTitle = Label ("PopupTitle", scene.generalPopup.transform, "");
		scene.generalPopupImg = Make ("PopupImage", scene.generalPopup.transform).AddComponent<Image> ();
		scene.generalPopupSpr = Sprites ("confirm", "store", "hint");
		scene.generalPopupDescription = Label ("PopupDescription", scene.generalPopup.transform, "");
		Click ("YesButton", scene.generalPopup.transform, scene.HandleGeneralPopupYesSelected);
		Click ("NoButton", scene.generalPopup.transform, scene.HandleGeneralPopupNoSelected);
		scene.hud = Panel ("HUD");
		Label ("HUDText", scene.hud.transform, "Please wait...");
		scene.successBuyPanel = Panel ("SuccessBuyPanel").transform;
		Label ("SuccessBuyText", scene.successBuyPanel, "Thank you for your purchase!");
		scene.panelSale = Panel ("SalePanel").transform;
		Click ("CloseSaleButton", scene.panelSale, () => scene.panelSale.gameObject.SetActive (false));
		(int hints, UnityAction buy)[] offers = { (30, scene.OnBuySale30), (72, scene.OnBuySale72), (156, scene.OnBuySale156) };
		// Each offer gets a panel, a text and a button named from its hint count. For 72 these are
		// "Sale72", "Sale72Text" and "BuySale72Button", which calls OnBuySale72. They sit under
		// the hidden SalePanel, so they can only be found while it is shown.
		scene.saleTransform = offers.Select (offer => {
			Transform sale = Panel ("Sale" + offer.hints, scene.panelSale).transform;
			Label ("Sale" + offer.hints + "Text", sale, "Sale: " + offer.hints + " hints");
			Click ("BuySale" + offer.hints + "Button", sale, offer.buy);
			return sale;
		}).ToArray ();
		// The board's edges, on the blocks' layer: columns span -3..3, rows 2.38 down to -3.62.
		Wall ("LeftEdge", scene.blockingLayer, -3.5f, -0.62f, 1, 6);
		// A 1-wide wall centred at x = 3.5 covers 3 to 4, just right of the last column. The
		// height of 6 around -0.62 covers 2.38 down to -3.62.
		Wall ("RightEdge", scene.blockingLayer, 3.5f, -0.62f, 1, 6);
		Wall ("TopEdge", scene.blockingLayer, 0, 2.88f, 6, 1);
		// The bottom wall, centred at -4.12 with height 1, covers -3.62 to -4.62, just below the
		// last row.
		Wall ("BottomEdge", scene.blockingLayer, 0, -4.12f, 6, 1);
	}

	static GameObject Make (string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject (name) { tag = tag };
		// With a null parent, the object stays at the scene root.
		go.transform.SetParent (parent);
		return go;
	}

	static GameObject Panel (string name, Transform parent = null, bool active = false)
	{
		GameObject go = Make (name, parent);
		// Panels start hidden unless asked otherwise, and each one is registered for Show whatever
		// its state.
		go.SetActive (active);
		panels.Add (go);
		return go;
	}

	static Text Label (string name, Transform parent, string text)
	{
		Text label = Make (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static Button Click (string name, Transform parent, UnityAction handler)
	{
		Button button = Make (name, parent).AddComponent<Button> ();
		button.onClick.AddListener (handler);
		return button;
	}

	static Sprite[] Sprites (params string[] names)
	{
		// The sprites carry only a name, which is what Show prints for an image.
		return names.Select (name => new Sprite { name = name }).ToArray ();
	}

	static void Wall (string name, int layer, float x, float y, float width, float height)
	{
		GameObject wall = Make (name);
		// The wall takes the blocks' layer, so Block's mask, 1 << blockingLayer, includes the
		// walls.
		wall.layer = layer;
		wall.transform.position = new Vector3 (x, y, 0);
		wall.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
	}
}
