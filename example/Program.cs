// The host's part, which the Unity engine plays in the game: builds each level in code and drives
// frames from standard input. Each line is "N KEY... AXIS=VALUE...": those keys and axes are
// held for N frames, then every active object with a sprite or a sound is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

Levels.Register ();
string shown = null;
void ShowLevel () {
	// The level name is printed only when it differs from the last one printed, so a change that
	// happens on any frame is reported once. Loading the same name twice in a row prints nothing.
	if (Engine.level != shown) Console.WriteLine ("level " + (shown = Engine.level));
}
// The title level is loaded and shown before any input is read. Engine.Load indexes Engine.levels,
// so Register must have run first.
Engine.Load ("title");
ShowLevel ();
string line;
while ((line = Console.ReadLine ()) != null) {
	string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	var keys = new List<KeyCode> ();
	var axes = new Dictionary<string, float> ();
	// The first word must be a whole frame count. For example, "5 UpArrow X1=0.5" holds UpArrow
	// and axis X1 at 0.5 for 5 frames, while "go" is reported as unknown.
	string unknown = int.TryParse (words [0], out int frames) ? null : words [0];
	foreach (string word in words.Skip (1)) {
		string[] axis = word.Split ('=');
		// A word splitting into exactly two parts whose right part parses as a float is an axis,
		// and a repeated axis keeps its last value. IsDefined rejects numeric words such as 999
		// that Enum.TryParse would accept as an undefined value.
		if (axis.Length == 2 && float.TryParse (axis [1], out float value)) axes [axis [0]] = value;
		else if (Enum.TryParse (word, out KeyCode key) && Enum.IsDefined (key)) keys.Add (key);
		else unknown ??= word;
	}
	// A line with any bad word runs no frames and leaves the held input as it was.
	if (unknown != null) {
		Console.WriteLine ("unknown: " + unknown);
		continue;
	}
	// Hold replaces the held keys and axes and forgets the previous frame's keys, so every key on
	// this line counts as a fresh press on its first frame only.
	Input.Hold (keys, axes);
	// A count of 0 or less runs no frame and just prints the current state.
	for (int i = 0; i < frames; i++) {
		Engine.Frame ();
		// The engine loads a requested level at the end of a frame, so the level is checked after
		// every frame and not only after the batch.
		ShowLevel ();
	}
	// Objects print in creation order. An object with both a sprite and a sound prints two lines.
	foreach (GameObject o in Engine.objects.Where (o => o.activeSelf)) {
		Transform t = o.transform;
		SpriteRenderer r = o.GetComponent<SpriteRenderer> ();
		AudioSource s = o.GetComponent<AudioSource> ();
		// In the angle format the third section handles values that round to zero, so -0.3 prints
		// as 0 and not -0.
		if (r) Console.WriteLine ($"{o.name} ({t.position.x:0.00}, {t.position.y:0.00}) angle {t.eulerAngles.z:0;-0;0} scale {t.localScale.x:0.00} {r.sprite.name} alpha {r.color.a:0.0}");
		if (s) Console.WriteLine ($"{o.name} {(s.isPlaying ? "playing" : "stopped")}");
	}
}
Engine.Quit ();

/// <summary>
/// The levels, built as plainly as the scripts allow; sprites are blank placeholders with a name.
/// </summary>
public static class Levels {

	/// <summary>
	/// Names line up by index with the rows of bodyPlaces; the sun is the last row.
	/// </summary>
	static readonly string[] bodies = { "mercury", "venus", "earth", "mars", "jupiter", "saturn", "uranus", "neptune", "sun" };
	// x, y and mass of each body.
	static readonly float[,] bodyPlaces = { { 1.5f, -1.5f, 1 }, { 2.5f, 2, 2 }, { -3, 0, 2 }, { 4, -3, 1 }, { -5, 3.5f, 8 }, { 5.5f, 3.5f, 6 }, { -5.5f, -3.5f, 4 }, { 6.5f, -2, 4 }, { 0, 0, 30 } };
	static readonly float[,] shipPlaces = { { -6.5f, 0 }, { 7, 0 }, { 0, 4.5f }, { 0, -4.5f } };
	static readonly float[,] itemPlaces = { { -5, 0 }, { 5, 0 }, { 0, 3 }, { 0, -3 }, { -3, 3 }, { 3, -1 }, { -2, -2.5f }, { 3, 3.5f } };
	// Up, Left, Right, Blink, Explode, LeftBumper, RightBumper of each ship.
	static readonly KeyCode[,] shipKeys = {
		{ KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightShift, KeyCode.Return, KeyCode.Joystick1Button4, KeyCode.Joystick1Button5 },
		{ KeyCode.W, KeyCode.A, KeyCode.D, KeyCode.Q, KeyCode.E, KeyCode.Joystick2Button4, KeyCode.Joystick2Button5 },
		{ KeyCode.I, KeyCode.J, KeyCode.L, KeyCode.U, KeyCode.O, KeyCode.Joystick3Button4, KeyCode.Joystick3Button5 },
		{ KeyCode.T, KeyCode.F, KeyCode.H, KeyCode.R, KeyCode.Y, KeyCode.Joystick4Button4, KeyCode.Joystick4Button5 } };

	/// <summary>
	/// Must run before Engine.Load, which throws KeyNotFoundException for a name that is not
	/// registered.
	/// </summary>
	public static void Register () {
		Engine.levels ["title"] = Title;
		Engine.levels ["tutorial"] = View;
		Engine.levels ["solar2"] = Solar;
		for (int n = 1; n <= 4; n++) {
			// A copy per pass, because every lambda would otherwise share the one loop variable
			// and see 5 after the loop.
			int player = n;
			Engine.levels ["win" + n] = () => {
				View ();
				Make ("win", 0, 0, "win" + player).AddComponent<win> ();
			};
		}
	}

	/// <summary>
	/// These bounds are the box Engine.Frame uses to send OnBecameInvisible to a sprite that leaves
	/// it.
	/// </summary>
	static void View () {
		Engine.left = -8;
		Engine.right = 8;
		Engine.bottom = -5;
		Engine.top = 5;
	}

	static Sprite Art (string name) => new Sprite { name = name };

	/// <summary>
	/// The GameObject constructor adds the Transform and puts the object in Engine.objects. A
	/// sprite is added only when named, and a collider only for a positive radius.
	/// </summary>
	static GameObject Make (string name, float x, float y, string sprite = null, float radius = 0) {
		var o = new GameObject (name);
		o.transform.position = new Vector3 (x, y, 0);
		if (sprite != null) o.AddComponent<SpriteRenderer> ().sprite = Art (sprite);
		if (radius > 0) o.AddComponent<CircleCollider2D> ().radius = radius;
		return o;
	}

	/// <summary>
	/// The sound object has no sprite, so the host prints only its playing or stopped line.
	/// </summary>
	static void Sound (string name, bool playing) {
		AudioSource source = Make (name, 0, 0).AddComponent<AudioSource> ();
		if (playing) source.Play ();
	}

	static void Title () {
		View ();
		GameObject cursor = Make ("cursor", -1, 0.5f, "cursor");
		cursor.AddComponent<title_selector> ();
		cursor.AddComponent<title> ();
	}

	static void Solar () {
		View ();
		for (int i = 0; i < bodies.Length; i++) {
			// Only the sun (radius 1) and the earth (0.5) get colliders. The other bodies get
			// radius 0, so they have no collider and only carry a mass.
			float radius = bodies [i] == "sun" ? 1 : bodies [i] == "earth" ? 0.5f : 0;
			Make (bodies [i], bodyPlaces [i, 0], bodyPlaces [i, 1], bodies [i] == "sun" ? "sun_regular" : bodies [i], radius)
				.AddComponent<planet> ().mass = bodyPlaces [i, 2];
		}
		GameObject star = GameObject.Find ("sun");
		sun face = star.AddComponent<sun> ();
		// The regular face is the very Sprite the renderer already shows; the other two faces are
		// new blank sprites.
		face.sun_regular = star.GetComponent<SpriteRenderer> ().sprite;
		face.sun_laught = Art ("sun_laught");
		face.sun_sad = Art ("sun_sad");
		// Placed far outside the -8..8 by -5..5 view.
		Make ("explosion", 9999, 9999, "explosion");
		Sound ("explosion-sound", false);
		Sound ("music", true);
		Sound ("music-fast", false);

		for (int n = 1; n <= 4; n++) {
			GameObject[] elements = new GameObject[8];
			for (int i = 0; i < 8; i++) {
				// Players 1 and 3 start at x -7.6 and players 2 and 4 at 5.5, stepping 0.3 per
				// element; players 1 and 2 sit at the top. For example, element3-2 lands at (-7.0,
				// -4.7).
				elements [i] = Make ("element" + n + "-" + i, (n % 2 == 1 ? -7.6f : 5.5f) + i * 0.3f, n <= 2 ? 4.7f : -4.7f, "item" + i);
				elements [i].SetActive (false);
			}
			GameObject pack = Make ("collection" + n, 0, 0);
			pack.AddComponent<collection> ().elements = elements;

			GameObject o = Make ("ship" + n, shipPlaces [n - 1, 0], shipPlaces [n - 1, 1], "ship", 0.3f);
			o.tag = "player";
			spaceship ship = o.AddComponent<spaceship> ();
			ship.player_id = n;
			ship.acceleration = 0.01f;
			ship.turning = 3;
			ship.max_speed = 0.5f;
			ship.planetery_constant = 0.0005f;
			ship.planetary_closeness = 2;
			ship.respawn_time = 2;
			ship.collection = pack;
			ship.UpKey = shipKeys [n - 1, 0];
			ship.LeftKey = shipKeys [n - 1, 1];
			ship.RightKey = shipKeys [n - 1, 2];
			ship.BlinkButton = shipKeys [n - 1, 3];
			ship.ExplodeButton = shipKeys [n - 1, 4];
			ship.LeftBumper = shipKeys [n - 1, 5];
			ship.RightBumper = shipKeys [n - 1, 6];
			// For ship 1 the axes are LT1, RT1, X1 and Y1, the names the host sets with words such
			// as X1=0.5.
			ship.LeftTrigger = "LT" + n;
			ship.RightTrigger = "RT" + n;
			ship.StickX = "X" + n;
			ship.StickY = "Y" + n;
			ship.ship = Art ("ship");
			ship.ship_left = Art ("ship_left");
			ship.ship_right = Art ("ship_right");
			ship.ship_center = Art ("ship_center");
			// Ports 9001 to 9004, one per player.
			o.AddComponent<SApaceShipOSCReceiver> ().port = 9000 + n;
		}

		for (int i = 0; i < 8; i++) {
			GameObject o = Make ("item" + i, itemPlaces [i, 0], itemPlaces [i, 1], "item" + i, 0.3f);
			o.tag = "item";
			o.AddComponent<item> ().item_id = i;
		}
	}
}
