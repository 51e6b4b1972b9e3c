using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The scenes, built in code since scene files are not written: the plainest layouts the scripts
// need, named as the scripts look them up, with the inspector fields filled. Art is blank.
public static class Scenes {
	/// <summary>
	/// Each course gives scenes named for the course plus 1 to 18, from "Green1" to "Snow18": 72 in
	/// all, plus "Training1".
	/// </summary>
	public static readonly string[] courses = { "Green", "Desert", "Space", "Snow" };

	public static void Register() {
		Engine.RegisterScene("Title", Title);
		foreach (string course in courses) {
			for (int n = 1; n <= 18; n++) {
				// Every load builds the layout anew, and every course level gets the same one.
				Engine.RegisterScene(course + n, () => Level(false));
			}
		}
		Engine.RegisterScene("Training1", () => Level(true));
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true) {
		GameObject go = new GameObject(name);
		// The parent is set before the position, so x and y are world coordinates; a child made
		// with the defaults sits at 0,0, not at its parent.
		go.transform.SetParent(parent?.transform);
		go.transform.position = new Vector3(x, y, 0f);
		go.SetActive(active);
		return go;
	}

	static Text Txt(string name, GameObject parent, string text = "") {
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(string name, GameObject parent) { return Obj(name, parent).AddComponent<Image>(); }
	static AudioClip[] Clips(params string[] names) { return names.Select(n => new AudioClip { name = n }).ToArray(); }

	// An inspector value the scripts keep in a private [SerializeField].
	static void Set(object target, string field, object value) {
		// The name must be an instance field declared on the component's own class. With a wrong
		// name, GetField gives null and the SetValue call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static GameObject Camera(float x) {
		GameObject cam = Obj("Main Camera", null, x);
		// Camera.main finds the camera by this tag.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(x, 0f, -10f);
		cam.AddComponent<Camera>();
		return cam;
	}

	static void Title() {
		Camera(0f).AddComponent<NeverSleep>();
		GameManager game = Obj("GameManager").AddComponent<GameManager>();
		game.gameObject.AddComponent<AudioSource>();
		// There are as many entries as courses, in the order of courses.
		game.stageCost = new[] { 0, 5000, 20000, 50000 };
		game.welldoneClips = Clips(courses.Select(c => "Welldone " + c).ToArray());
		Obj("IAPManager").AddComponent<IAPManager>();
		Obj("LocalizationManager").AddComponent<LocalizationManager>();

		TitleManager tm = Obj("Title Manager").AddComponent<TitleManager>();
		tm.gameObject.AddComponent<AudioSource>();
		tm.audioClips = Clips("Coins", "Click", "Reset");
		GameObject canvas = Obj("Canvas");
		tm.bankInfo = Obj("Bank Info", canvas);
		Txt("Coin Text", tm.bankInfo);
		Img("Fade Image", canvas).gameObject.AddComponent<Animator>();
		tm.logo = Obj("Logo", canvas);

		tm.courseSelectUI = Obj("Course Select", canvas);
		tm.courseImages = new Image[courses.Length];
		tm.courseNames = new Text[courses.Length];
		// There is one lock per course after the first; course i uses lockInfo[i - 1].
		tm.lockInfo = new GameObject[courses.Length - 1];
		for (int i = 0; i < courses.Length; i++) {
			GameObject button = Obj("Button " + courses[i], tm.courseSelectUI);
			tm.courseImages[i] = Img("Image", button);
			tm.courseImages[i].sprite = new Sprite { name = courses[i] };
			tm.courseNames[i] = Txt("Name", button, courses[i]);
			if (i > 0) {
				tm.lockInfo[i - 1] = Obj("Lock Info " + courses[i], button);
			}
			// TitleManager prices the Desert and Space badges only.
			if (i == 1 || i == 2) {
				Txt("Price Tag", tm.lockInfo[i - 1]);
			}
		}
		Obj("Button Training", tm.courseSelectUI);
		tm.UIButtons = Obj("UI Buttons", canvas);
		Obj("Shop Button", tm.UIButtons);
		Obj("Settings Button", tm.UIButtons);

		tm.levelSelectUI = Obj("Level Select UI", canvas);
		tm.levelSelectImage = Img("Course Image", tm.levelSelectUI).gameObject;
		tm.levelSelectText = Txt("Course Name", tm.levelSelectUI).gameObject;
		for (int n = 1; n <= 18; n++) {
			GameObject button = Obj("Level " + n, tm.levelSelectUI);
			Txt("Text", button);
			Obj("Star1", button);
			Obj("Star2", button);
			Obj("Star3", button);
			LevelButtonController level = button.AddComponent<LevelButtonController>();
			// buttonId runs from 1 to 18, like the level numbers in the scene names.
			level.buttonId = n;
			// The first level is never locked and has no lock image.
			if (n > 1) {
				Set(level, "lockImage", Obj("Lock Image", button).transform);
			}
		}

		tm.shopUI = Obj("ShopUI", canvas);
		GameObject content = Obj("Content", Obj("Panel", tm.shopUI));
		// There are four shop items, as many as the coin prices that Host sets.
		for (int n = 1; n <= 4; n++) {
			Txt("Coin " + n, Obj(n.ToString(), Obj("Item " + n, content)));
		}
		tm.settingsUI = Obj("Settings UI", canvas);
		tm.audioButton = Obj("Sound Off", tm.settingsUI);
		tm.languageUI = Obj("Language UI", canvas);
		tm.creditsUI = Obj("Credits UI", canvas);
		tm.codeUI = Obj("Code UI", canvas);
		tm.codeDisplay = Obj("Code Display", tm.codeUI).transform;
		// Ten symbol prefabs, one for each letter from A to J.
		tm.codeItems = "ABCDEFGHIJ".Select(c => {
			GameObject symbol = Obj("Symbol " + c);
			symbol.AddComponent<SpriteRenderer>();
			return Engine.Prefab(symbol);
		}).ToArray();
		tm.codeX = -1.5f;
		tm.unlockUI = Obj("Unlock Stage UI", canvas);
		Txt("Price Text", Obj("Panel", tm.unlockUI));
		tm.outOfCashUI = Obj("Out Of Cash UI", canvas);
		tm.quitUI = Obj("Quit UI", canvas);
	}

	// One sample layout for every level: in a line from the ball, two coins and a can; above it a
	// frozen can; far right the goal flag.
	static void Level(bool training) {
		// The goal sits at x 14. Its 1 x 3 trigger spans y -1.5 to 1.5, in line with the ball at y
		// 0.
		GameObject flag = Obj("Goal Flag", null, 14f);
		flag.AddComponent<SpriteRenderer>();
		BoxCollider2D goal = flag.AddComponent<BoxCollider2D>();
		goal.size = new Vector2(1f, 3f);
		goal.isTrigger = true;

		GameObject cam = Camera(0f);
		CameraController camera = cam.AddComponent<CameraController>();
		camera.introSmoothTime = new Vector2(0.6f, 0.6f);
		camera.gameSmoothTime = new Vector2(0.3f, 0.3f);
		// The camera stays within x -2 to 12 and y -1 to 1, with z held at -10.
		camera.minCameraPos = new Vector3(-2f, -1f, -10f);
		camera.maxCameraPos = new Vector3(12f, 1f, -10f);
		ParallaxController parallax = cam.AddComponent<ParallaxController>();
		parallax.smoothing = 1f;
		parallax.layers = new[] { Obj("Hills", null, 0f, -3f), Obj("Clouds", null, 0f, 4f) }.Select((l, i) => {
			// Layers take z 1 and 2 in array order: Hills gets 1 and Clouds gets 2.
			l.transform.position = new Vector3(l.transform.position.x, l.transform.position.y, i + 1f);
			l.AddComponent<SpriteRenderer>();
			return l.transform;
		}).ToArray();

		GameObject ui = Obj("GameUI");
		foreach (string name in new[] { "Bank Coins Text", "Cans Left Text", "Coins Left Text", "Intro Text", "Intro Title" }) {
			Txt(name, ui);
		}
		Img("Fade Image", ui).gameObject.AddComponent<Animator>();
		GameObject pauseButton = Obj("Pause Button", ui);

		BonusCounter bonus = Obj("BonusCounter", ui).AddComponent<BonusCounter>();
		bonus.gameObject.AddComponent<AudioSource>();
		bonus.gameObject.AddComponent<Animator>();
		bonus.bonusImage = Img("Bonus Bar", bonus.gameObject);
		Set(bonus, "m_audioClips", Clips("Bonus", "Bonus Out", "Bonus In"));
		Set(bonus, "m_particleSystem", Obj("Bonus Particles", bonus.gameObject).AddComponent<ParticleSystem>());

		// The menus hang under the camera, so the flying stars stay in view.
		PauseMenu pause = Obj("PauseMenu", cam).AddComponent<PauseMenu>();
		pause.pauseUI = Obj("Pause UI", pause.gameObject);
		pause.welldoneUI = Obj("Welldone UI", pause.gameObject, 0f, 0f, false);
		for (int s = 1; s <= 3; s++) {
			// The stars stand at x -2, 0 and 2 at y -4, and their targets are straight above them
			// at y 2.
			GameObject star = Obj("Star" + s, pause.welldoneUI, 2f * s - 4f, -4f);
			star.AddComponent<SpriteRenderer>();
			star.AddComponent<ParticleSystem>();
			StarController controller = star.AddComponent<StarController>();
			controller.starID = s;
			controller.targetPoint = Obj("Star Target " + s, pause.welldoneUI, 2f * s - 4f, 2f);
			// Sparkle starts hidden, at its star's point.
			Set(controller, "sparkleObj", Obj("Sparkle", star, 2f * s - 4f, -4f, false));
		}

		SceneDirector director = Obj("SceneDirector").AddComponent<SceneDirector>();
		director.bonusMaxCollect = 3;
		director.balloons = new[] { "Red", "Blue" }.Select(c => {
			GameObject balloon = Obj("Balloon " + c);
			balloon.AddComponent<SpriteRenderer>();
			// Balloons rise at 3 units a second.
			balloon.AddComponent<Rigidbody2D>().velocity = new Vector2(0f, 3f);
			return Engine.Prefab(balloon);
		}).ToArray();

		// From x -6 at y 0, the ball meets Coin 1 at -4, Coin 2 at -2.5 and Can 1 at 0. With both
		// radii at 0.3, a coin trigger fires when the centres are under 0.6 apart.
		GameObject ball = Obj("Ball", null, -6f);
		ball.tag = "ball";
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<Rigidbody2D>().drag = 1f;
		ball.AddComponent<CircleCollider2D>().radius = 0.3f;
		ball.AddComponent<BallController>();

		Coin("Coin 1", -4f);
		Coin("Coin 2", -2.5f);
		Can("Can 1", 0f, 0f, false);
		Can("Can 2", 3f, 2.5f, true);

		GameObject platform = Obj("Moving Platform", null, 2f, -3.5f);
		platform.AddComponent<SpriteRenderer>();
		MovingPlatform moving = platform.AddComponent<MovingPlatform>();
		// Waypoint A is the platform's own start point; B is 4 units to its right at the same
		// height.
		moving.wayPointA = Obj("Waypoint A", null, 2f, -3.5f).transform;
		moving.wayPointB = Obj("Waypoint B", null, 6f, -3.5f).transform;
		moving.frequency = 0.25f;
		GameObject propeller = Obj("Propeller", null, 8f, 3.5f);
		propeller.AddComponent<Propeller>().rotatingSpeed = 90f;
		// Hub is a child of the propeller, at the propeller's own point.
		Obj("Hub", propeller, 8f, 3.5f).AddComponent<DoNotRotate>();
		GameObject hay = Obj("Hay", null, 10f, -4f);
		hay.AddComponent<SpriteRenderer>();
		HayController rolling = hay.AddComponent<HayController>();
		rolling.minPos = Obj("Hay Min", null, -10f, -4f).transform;
		// The hay's bounds of x -10 to 16 reach past the camera's range of -2 to 12.
		rolling.maxPos = Obj("Hay Max", null, 16f, -4f).transform;
		GameObject dust = Obj("Dust", null, -6f, -0.5f);
		dust.AddComponent<ParticleSystem>().Play();
		dust.AddComponent<ParticleDestroy>();

		if (training) {
			TrainingManager manager = Obj("TrainingManager").AddComponent<TrainingManager>();
			manager.pauseButton = pauseButton;
			manager.highlightMask = Obj("Highlight Mask", ui);
			// There are four info plates, "Hint 1" to "Hint 4", in order.
			manager.infoPlates = Enumerable.Range(1, 4).Select(n => Txt("Info " + n, ui, "Hint " + n).gameObject).ToArray();
		}
	}

	static void Coin(string name, float x) {
		GameObject coin = Obj(name, null, x);
		coin.tag = "coin";
		coin.AddComponent<SpriteRenderer>();
		coin.AddComponent<ParticleSystem>();
		coin.AddComponent<AudioSource>().clip = new AudioClip { name = "Coin" };
		CircleCollider2D trigger = coin.AddComponent<CircleCollider2D>();
		trigger.radius = 0.3f;
		trigger.isTrigger = true;
		CoinController controller = coin.AddComponent<CoinController>();
		Score(controller, coin);
	}

	// A can 0.5 x 0.8; a frozen one sits in a larger "Ice Block".
	static void Can(string name, float x, float y, bool frozen) {
		GameObject can = Obj(name, null, x, y);
		can.tag = "can";
		can.AddComponent<SpriteRenderer>();
		can.AddComponent<AudioSource>().clip = new AudioClip { name = "Can" };
		Rigidbody2D body = can.AddComponent<Rigidbody2D>();
		body.mass = 0.5f;
		body.drag = 2f;
		can.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.8f);
		CanController controller = can.AddComponent<CanController>();
		controller.distanceToDestroy = 1f;
		controller.destroyTime = 1f;
		// Passing x and y puts the particles on the can itself; with the defaults, they would sit
		// at 0,0.
		controller.pufParticle = Obj("Puf", can, x, y).AddComponent<ParticleSystem>();
		controller.breakParticle = Obj("Break", can, x, y).AddComponent<ParticleSystem>();
		Score(controller, can);
		if (frozen) {
			GameObject ice = Obj("Ice Block", can, x, y);
			ice.AddComponent<SpriteRenderer>();
			ice.AddComponent<AudioSource>().clip = new AudioClip { name = "Ice" };
			// The 0.9 x 1.2 ice box encloses the 0.5 x 0.8 can. The ice has no body of its own, so
			// it shares the can's Rigidbody2D and the two never collide with each other.
			ice.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 1.2f);
			Iceblock block = ice.AddComponent<Iceblock>();
			block.destroyTime = 0.5f;
			block.breakParticle = Obj("Ice Break", ice, x, y).AddComponent<ParticleSystem>();
		}
	}

	// The score popup, hidden until the pickup pays.
	static void Score(Component controller, GameObject owner) {
		Text text = Txt("Score", owner);
		// Txt places the popup at 0,0; this moves it onto the pickup, and it stays the pickup's
		// child.
		text.transform.position = owner.transform.position;
		text.gameObject.SetActive(false);
		Set(controller, "scoreGameObject", text.gameObject);
		Set(controller, "scoreText", text);
	}
}
