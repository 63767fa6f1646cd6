// The host: does the engine's part over the stand-in in stubs/UnityEngine. It builds the two scenes in code, with
// blank placeholders for clips, prefabs, materials and texts, and plays them from commands read one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Returned for an empty line, an unknown word or a known command with wrong arguments, since
	/// every failed guard falls through to the default case; no frame runs then.
	/// </summary>
	const string usage = "commands: hold KEYS N (KEYS: Up Down Left Right R Escape, joined with +) | wait N | mouse X Y | click"
		+ " | hit flail|shield|car TAG (the shield only while it is on) | enter TAG | seed N";

	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
		{ "Up", KeyCode.UpArrow }, { "Down", KeyCode.DownArrow }, { "Left", KeyCode.LeftArrow },
		{ "Right", KeyCode.RightArrow }, { "R", KeyCode.R }, { "Escape", KeyCode.Escape } };

	/// <summary>
	/// Maps the word after hit to the name of the object that receives the collision; the car is
	/// the object named Player.
	/// </summary>
	static readonly Dictionary<string, string> colliders = new Dictionary<string, string> {
		{ "flail", "Flail" }, { "shield", "Shield" }, { "car", "Player" } };

	public static void Main()
	{
		// Installs the builder and builds the title at once, but runs no frame, so Awake and Start
		// come with the first command's step.
		Open();
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Do(line));
		// The engine writes PlayerPrefs when the game quits.
		PlayerPrefs.Save();
	}

	public static void Open()
	{
		// Any name other than title builds the round, so loading an unknown name also gives
		// scene01's objects, under that name.
		Engine.builder = name => { if (name == "title") Title(); else Scene01(); };
		Engine.Load("title");
	}

	/// <summary>Runs one command and returns what a player would see after it.</summary>
	public static string Do(string line)
	{
		// Runs of spaces give no empty words, so "wait  3" still parses; a blank line leaves no
		// words and matches only the default case.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n = 0;
		float x = 0, y = 0;
		GameObject who = null;
		switch (w.Length == 0 ? "" : w[0])
		{
			// The keys and N are all checked before anything changes, so Up+Space gives the usage
			// text. The input stub counts a key as pressed only in a frame after one where it was
			// not held, so with "hold Up 3" GetKeyDown(Up) is true in the first frame only and
			// GetKey in all three; clearing afterwards releases the keys for the next command, and
			// N of 0 runs no frame.
			case "hold" when w.Length == 3 && w[1].Split('+').All(keys.ContainsKey) && int.TryParse(w[2], out n):
				Input.keysHeld.UnionWith(w[1].Split('+').Select(k => keys[k]));
				Frames(n);
				Input.keysHeld.Clear();
				break;
			case "wait" when w.Length == 2 && int.TryParse(w[1], out n):
				Frames(n);
				break;
			case "mouse" when w.Length == 3 && float.TryParse(w[1], out x) && float.TryParse(w[2], out y):
				Input.mousePosition = new Vector3(x, y, 0);
				Engine.Step();
				break;
			// The button is held for exactly one frame, so GetMouseButtonDown is true in it, and
			// released before the next command so a later click is a new press.
			case "click" when w.Length == 1:
				Input.mouseButtonHeld = true;
				Engine.Step();
				Input.mouseButtonHeld = false;
				break;
			// GameObject.Find sees only active objects, so hitting the shield while it is switched
			// off gives the usage text and changes nothing.
			case "hit" when w.Length == 3 && colliders.ContainsKey(w[1]) && (who = GameObject.Find(colliders[w[1]])) != null:
				// The touched object exists before the frame starts, so the frame's Awake and
				// Start passes reach it before the physics slot delivers the collision.
				GameObject other = Thing(w[2], who);
				other.AddComponent<Renderer>();
				other.AddComponent<DestroyIfNoCollider>();
				// Engine.Step runs this after FixedUpdate and before bodies move and Update runs,
				// where a physics callback would fall.
				Engine.Step(() => Engine.Send(who, "OnCollisionEnter", new Collision(other)));
				break;
			case "enter" when w.Length == 2 && (who = GameObject.Find("Player")) != null:
				Collider pickup = Thing(w[1], who).GetComponent<Collider>();
				Engine.Step(() => Engine.Send(who, "OnTriggerEnter", pickup));
				break;
			case "seed" when w.Length == 2 && int.TryParse(w[1], out n):
				UnityEngine.Random.InitState(n);
				break;
			default:
				return usage;
		}
		return State();
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.Step();
	}

	/// <summary>A new object tagged tag, with a collider, where the one it touches stands.</summary>
	static GameObject Thing(string tag, GameObject at)
	{
		// Make also names the object after the tag, so it can be looked up by that name, such as
		// Tree or Building3.
		GameObject thing = Make(tag, at.transform.position);
		thing.tag = tag;
		thing.AddComponent<Collider>();
		return thing;
	}

	/// <summary>
	/// Builds one line of the form "scene | part | part": active texts, car and flail, button
	/// graphic scales, which overlay objects are active, camera, time scale, object count and the
	/// active sound sources.
	/// </summary>
	static string State()
	{
		List<string> parts = new List<string> { Engine.scene };
		// Only active objects add texts and sound sources; the object count at the end includes
		// inactive ones.
		List<GameObject> live = Engine.objects.Where(o => o.activeSelf).ToList();
		foreach (Text t in live.Select(o => o.GetComponent<Text>()).Where(t => t != null))
		{
			Color c = t.material.color;
			// Line breaks are flattened so the answer stays on one line, and a colour is printed
			// only when green or blue is below 1: a red clock, (1, 0, 0), adds RGBA(1.00, 0.00,
			// 0.00, 1.00), while white adds nothing.
			parts.Add(t.gameObject.name + "=\"" + t.text.Replace("\r\n", " ") + "\"" + (c.g < 1 || c.b < 1 ? " " + c : ""));
		}
		// On the title screen neither car nor flail exists, so Find gives null and these parts are
		// skipped.
		GameObject car = GameObject.Find("Player");
		if (car != null)
			parts.Add("car " + car.transform.position + " speed " + car.GetComponent<Rigidbody>().velocity.magnitude.ToString("F1"));
		GameObject flail = GameObject.Find("Flail");
		// A found flail is expected to carry a Rigidbody and a Flail, with an active
		// speedParticles1 beside it, as Scene01 builds them.
		if (flail != null)
			parts.Add("flail " + flail.transform.localScale.x.ToString("F2") + (flail.GetComponent<Rigidbody>().isKinematic ? " kinematic" : " free")
				+ " | boost " + flail.GetComponent<Flail>().m_BoostTimeLeft_NotRounded.ToString("F2")
				+ " | shield " + (GameObject.Find("Shield") == null ? "off" : "on")
				+ " | speed particles " + (GameObject.Find("speedParticles1").GetComponent<ParticleSystem>().isPlaying ? "on" : "off"));
		foreach (string name in new[] { "startButtonGraphics", "creditsButtonGraphics" })
			if (GameObject.Find(name) != null)
				parts.Add(name + " " + GameObject.Find(name).transform.localScale.x.ToString("F2"));
		string[] shown = { "gameOver1", "timeoverText", "quadClose", "moneyMultiplier", "creditCanvas", "menuCanvas" };
		parts.Add("shown: " + string.Join(" ", shown.Where(name => GameObject.Find(name) != null)));
		// Camera.main is the first active object tagged MainCamera; both scenes make one, and two
		// decimals let small shakes show.
		Vector3 eye = Camera.main.transform.position;
		parts.Add("view " + Camera.main.fieldOfView + " camera " + string.Format("({0:F2}, {1:F2}, {2:F2})", eye.x, eye.y, eye.z));
		parts.Add("time scale " + Time.timeScale + " | objects " + Engine.objects.Count);
		foreach (AudioSource a in live.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null))
			parts.Add(a.gameObject.name + " sound " + (a.lastPlayed == null ? "-" : a.lastPlayed.name) + (a.isPlaying ? " playing" : ""));
		return string.Join(" | ", parts);
	}

	/// <summary>
	/// The GameObject constructor adds the object to Engine.objects, so everything made here is in
	/// the scene unless handed to Engine.Prefab.
	/// </summary>
	static GameObject Make(string name, Vector3 position = new Vector3(), bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, bool active = true) where T : Component, new()
	{
		// For RectTransform the new component replaces the object's Transform, which is how the
		// start and time-over texts are built.
		return Make(name, new Vector3(), active).AddComponent<T>();
	}

	static AudioClip Clip(string name)
	{
		// The clip keeps the stub's default length of one second, so a non-looping source reports
		// isPlaying for one second after Play.
		return new AudioClip { name = name };
	}

	static GameObject Prefab(string name, string tag = "Untagged")
	{
		// Engine.Prefab takes the object out of Engine.objects, so no frame sends it messages and
		// Find never returns it; copies made by Instantiate are named with "(Clone)" and do join
		// the scene.
		GameObject prefab = Engine.Prefab(Make(name));
		prefab.tag = tag;
		return prefab;
	}

	static GameObject[] Pieces(string name)
	{
		GameObject piece = Prefab(name);
		piece.AddComponent<ExplosionBreakPiece>();
		return new[] { piece };
	}

	static void Title()
	{
		// At (0, 0, -10) with no rotation the camera looks along +z, so a screen point (x, y)
		// becomes a ray from (x, y, -10) straight ahead.
		Camera camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);

		MainMenu menu = Add<MainMenu>("MainMenu");
		menu.gameObject.AddComponent<AudioSource>();
		menu.m_SelectSound = Clip("select");
		menu.startButton = Make("startButton", new Vector3(400, 300, 0));
		menu.creditsButton = Make("creditsButton", new Vector3(400, 180, 0));
		foreach (GameObject button in new[] { menu.startButton, menu.creditsButton })
		{
			// Each button is a box 240 wide and 80 high around its centre: start covers x 280 to
			// 520 and y 260 to 340, credits y 140 to 220, so "mouse 400 300" picks start and
			// "mouse 400 180" picks credits.
			button.transform.localScale = new Vector3(240, 80, 1);
			button.AddComponent<Collider>();
		}
		menu.startButton.tag = "NewGame";
		menu.creditsButton.tag = "Credits";
		menu.STARTBUTTON = menu.startButton.transform;
		menu.CREDITSBUTTON = menu.creditsButton.transform;
		menu.startButtonGraphics = Make("startButtonGraphics");
		menu.startButtonGraphics2 = Make("startButtonGraphics2");
		menu.creditsButtonGraphics = Make("creditsButtonGraphics");
		menu.creditsButtonGraphics2 = Make("creditsButtonGraphics2");
		menu.menuCanvas = Make("menuCanvas");
		menu.creditCanvas = Make("creditCanvas", active: false);
		// The title screen stands behind the buttons, so that the pointer off a button still hits something.
		menu.titleScreen = Make("titleScreen", new Vector3(400, 300, 5));
		// Its box spans 0 to 800 by 0 to 600 at z 4.5 to 5.5, farther along the ray than the
		// buttons at -0.5 to 0.5, so a point over a button picks the button.
		menu.titleScreen.transform.localScale = new Vector3(800, 600, 1);
		menu.titleScreen.AddComponent<Collider>();
		menu.StartsAnim = menu.titleScreen.AddComponent<Animator>();
		menu.S = Make("S");
		menu.C = Make("C");
		menu.highScoreText = Add<Text>("highScoreText");
	}

	static void Scene01()
	{
		// Each power-up's tag equals its name, and it carries a Collider that its copies keep.
		GameObject[] powerUps = { Prefab("PowerUp_GrowFlail", "PowerUp_GrowFlail"), Prefab("PowerUp_Boost", "PowerUp_Boost") };
		foreach (GameObject powerUp in powerUps)
			powerUp.AddComponent<Collider>();
		GameObject dollars = Prefab("dollarParticle");
		dollars.AddComponent<ParticleSystem>();
		GameObject[] treePieces = Pieces("treePiece"), buildingPieces = Pieces("buildingPiece");

		Flail flail = Add<Flail>("Flail");
		flail.transform.position = new Vector3(0, 0, -4);
		flail.transform.localScale = new Vector3(.8f, .8f, .8f);
		flail.gameObject.AddComponent<Rigidbody>();
		flail.gameObject.AddComponent<Collider>();
		flail.gameObject.AddComponent<AudioSource>();
		flail.m_HitSound = Clip("hit");
		flail.m_ExplosionSound = Clip("treeExplosion");
		flail.m_CarHitSound = Clip("carHit");
		flail.m_BuildingExplosionSound = Clip("buildingExplosion");
		flail.decreaseSize = Clip("decreaseSize");
		flail.m_dollarParticle = dollars;
		flail.m_PowerUp_GrowFlail = powerUps[0];
		flail.m_PowerUp_Boost = powerUps[1];
		flail.treePieces = treePieces;
		// All four building kinds share one piece prefab, so every building's pieces are counted
		// as buildingPiece(Clone).
		flail.buildingPieces = flail.building2Pieces = flail.building3Pieces = flail.building4Pieces = buildingPieces;
		flail.car = Make("car");
		flail.car.AddComponent<Renderer>();
		flail.speedParticles1 = Add<ParticleSystem>("speedParticles1").gameObject;
		flail.speedParticles2 = Add<ParticleSystem>("speedParticles2").gameObject;
		flail.speedParticles3 = Add<ParticleSystem>("speedParticles3").gameObject;
		flail.moneyMultiplier = Make("moneyMultiplier", active: false);
		flail.moneyMultiplier2 = Make("moneyMultiplier2", active: false);
		flail.quadFar = Make("quadFar");
		flail.quadClose = Make("quadClose", active: false);

		// The shield starts active and is reached from the flail through its shield field; it
		// shares the flail's clips, piece prefabs, power-up prefabs and dollar prefab.
		BoostShield shield = Add<BoostShield>("Shield");
		flail.shield = shield.gameObject;
		shield.gameObject.AddComponent<AudioSource>();
		shield.gameObject.AddComponent<Collider>();
		shield.m_CollisionSound = flail.m_HitSound;
		shield.m_ExplosionSound = flail.m_ExplosionSound;
		shield.m_CarHitSound = flail.m_CarHitSound;
		shield.m_BuildingExplosionSound = flail.m_BuildingExplosionSound;
		shield.treePieces = treePieces;
		shield.buildingPieces = shield.building2Pieces = shield.building3Pieces = shield.building4Pieces = buildingPieces;
		shield.m_PowerUp_GrowFlail = powerUps[0];
		shield.m_PowerUp_Boost = powerUps[1];
		shield.dollarParticle = dollars;

		PlayerMovement player = Add<PlayerMovement>("Player");
		player.gameObject.AddComponent<Rigidbody>();
		player.gameObject.AddComponent<Collider>();
		player.gameObject.AddComponent<AudioSource>();
		player.m_engine = Clip("engine");
		player.m_engineIdle = Clip("engineIdle");
		player.m_CarHitSound = Clip("carCrash");
		player.m_dustParticles = Add<ParticleSystem>("dust");
		player.gameOver1 = Make("gameOver1", active: false);
		player.gameOver2 = Make("gameOver2", active: false);

		Score score = Add<Score>("Canvas");
		score.gameObject.AddComponent<AudioSource>();
		score.m_StartSound = Clip("start");
		score.m_timeRunningOut = Clip("timeRunningOut");
		score.scoreText = Add<Text>("scoreText");
		score.scoreText2 = Add<Text>("scoreText2");
		score.timeText = Add<Text>("timeText");
		score.timeText1 = Add<Text>("timeText1");
		// These texts start inactive, so they count as shown only once something activates them.
		score.startText = Add<RectTransform>("startText", false).gameObject;
		score.startText1 = Add<RectTransform>("startText1", false).gameObject;
		score.startXText1 = Add<RectTransform>("startXText1").gameObject;
		score.startXText2 = Add<RectTransform>("startXText2").gameObject;
		score.timeoverText = Add<RectTransform>("timeoverText", false).gameObject;
		score.timeoverText1 = Add<RectTransform>("timeoverText1", false).gameObject;
		score.fontMaterial = new Material { name = "font" };
		score.fontMaterial1 = new Material { name = "font1" };

		Camera camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.fieldOfView = 13;
		// The player starts at the origin, so this position is also the camera's offset from the
		// car.
		camera.transform.position = new Vector3(0, 80, -80);
		camera.gameObject.AddComponent<CameraShake>();
		// Looping, so music played here keeps isPlaying true until Stop.
		camera.gameObject.AddComponent<AudioSource>().loop = true;
		CameraPlayer follow = camera.gameObject.AddComponent<CameraPlayer>();
		follow.m_targetToFollow = player.transform;
		follow.m_normalMusic = Clip("normalMusic");
		follow.m_boostMusic = Clip("boostMusic");

		Sounds sounds = Add<Sounds>("SoundEffects");
		sounds.gameObject.AddComponent<AudioSource>();
		sounds.m_PowerUp_Boost = Clip("powerUpBoost");
		sounds.m_PowerUp_GrowFlail = Clip("powerUpGrow");
		sounds.m_Building_MoneySound = Clip("coin");
		// No field refers to these two texts here; they reach the state line like any other active
		// Text.
		Add<Text>("TextTurboTime");
		Add<Text>("TextTurboTime1");
	}
}
