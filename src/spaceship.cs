using UnityEngine;

/// <summary>
/// One ship per player. Each frame, velocity in movement gets pulled by nine bodies and pushed by
/// thrust, then is capped at max_speed.
/// </summary>
public class spaceship : MonoBehaviour {

	public int player_id;
	public float acceleration;
	public float turning;
	public float max_speed;
	public float planetery_constant;
	public float planetary_closeness;
	public float respawn_time;
	public GameObject collection;
	public KeyCode UpKey;
	public KeyCode LeftKey;
	public KeyCode RightKey;
	public KeyCode LeftBumper;
	public KeyCode RightBumper;
	public string LeftTrigger;
	public string RightTrigger;
	public string StickX;
	public string StickY;
	public KeyCode BlinkButton;
	public KeyCode ExplodeButton;

	public Sprite ship;
	public Sprite ship_left;
	public Sprite ship_right;
	public Sprite ship_center;

	private GameObject explosion;

	public static bool stressMusicStarted = false;

	public int receiveButton;

	private Vector3 movement = Vector3.zero;

	/// <summary>
	/// Indexed by item_id, so item ids must be 0 to 7; a slot stays true once that item is
	/// delivered.
	/// </summary>
	private bool[] collectedItems = new bool[8];

	private GameObject[] planets;

	private Collider2D[] colliders;

	private bool isExiting;

	[HideInInspector]
	public bool isDead;

	private float angle;
	
	private Vector3 startingPos;
	
	private float deadCounter;

	private GameObject item_carry;

	private int nb_collected;

	// Méthode de Start
	void Start () {

		// Only the players chosen in the title menu play.
		if (player_id > title_selector.NbPlayers) {
			gameObject.SetActive (false);
			return;
		}

		// Calcul de l'angle de départ du vaisseau
		Vector3 diff = new Vector3(-1.0f * transform.position.x,
		                           -1.0f * transform.position.y,
		                           0.0f);
		// The ship starts aimed at the world origin. For example, starting at (5, 0) gives diff
		// (-5, 0), so the angle is 180.
		angle = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;

		// Coordonnées de départ
		startingPos = transform.position;

		// Mise à 0 de variables
		nb_collected = 0;
		stressMusicStarted = false;


		// Création d'une explosion
		GameObject obj = GameObject.Find("explosion");
		// The copy sits at 9999, 9999 so it is off screen until Death moves it. The scene needs an
		// object named "explosion".
		explosion = (GameObject)Instantiate (obj);
		explosion.transform.position = new Vector3 (9999, 9999, 0);

		// Recherche planètes
		planets = new GameObject[9];
		// Update reads every slot and its planet component, so all nine objects must exist in the
		// scene.
		planets [0] = GameObject.Find ("mercury");
		planets [1] = GameObject.Find ("venus");
		planets [2] = GameObject.Find ("earth");
		planets [3] = GameObject.Find ("mars");
		planets [4] = GameObject.Find ("jupiter");
		planets [5] = GameObject.Find ("saturn");
		planets [6] = GameObject.Find ("uranus");
		planets [7] = GameObject.Find ("neptune");
		planets [8] = GameObject.Find ("sun");

	}
	
	// Méthode Update
	void Update () {

		// Gravité des planètes
		for (int i = 0; i < planets.Length; i++) {
			Vector3 difference = planets [i].transform.position - transform.position;
			// z is zeroed so gravity stays in the 2D plane.
			difference.z = 0;
			float magnitude = difference.magnitude;
			Vector3 unitDiff = difference.normalized;
			// The divisor is clamped to at least 1 so force stays finite near a body's centre. For
			// example, with r = 0.5 and exponent 2, r^2 = 0.25, which is raised to 1.
			float force = planetery_constant * planets [i].GetComponent<planet> ().mass 
				/ Mathf.Max (Mathf.Pow(magnitude,planetary_closeness), 1);
			movement = movement + force * unitDiff * 100.0f * Time.deltaTime;
		}

		// Calcul du vecteur directeur de la direction du vaisseau
		Vector3 direction = new Vector3 (Mathf.Cos (angle * Mathf.Deg2Rad), 
		                                 Mathf.Sin (angle * Mathf.Deg2Rad), 
		                                 0);

		// Reset du sprite
		GetComponent<SpriteRenderer> ().sprite = ship;

		// Clavier
		if (Input.GetKey (LeftBumper) && Input.GetKey (RightBumper)) {
			// Every input block below adds its own thrust, so inputs held together add up in one
			// frame. The last block that matches picks the sprite.
			GetComponent<SpriteRenderer> ().sprite = ship_center;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
		}
		if (Input.GetKey (RightBumper) && !Input.GetKey (LeftBumper)) {
			GetComponent<SpriteRenderer> ().sprite = ship_left;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle -= turning * 100.0f * Time.deltaTime;
		}
		if (Input.GetKey (LeftBumper) && !Input.GetKey (RightBumper)) {
			GetComponent<SpriteRenderer> ().sprite = ship_right;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle += turning * 100.0f * Time.deltaTime;
		}

		// Manette des triggers
		if (Input.GetAxis(LeftTrigger) >= 0.5f && Input.GetAxis (RightTrigger) >= 0.5f) {
			GetComponent<SpriteRenderer> ().sprite = ship_center;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
		}
		if (Input.GetAxis(LeftTrigger) >= 0.5f && Input.GetAxis (RightTrigger) < 0.5f) {
			GetComponent<SpriteRenderer> ().sprite = ship_left;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle -= turning * 100.0f * Time.deltaTime;
		}
		if (Input.GetAxis(RightTrigger) >= 0.5f && Input.GetAxis (LeftTrigger) < 0.5f) {
			GetComponent<SpriteRenderer> ().sprite = ship_right;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle += turning * 100.0f * Time.deltaTime;
		}
		
		// Manette du stick
		if (Mathf.Abs (Input.GetAxis (StickX)) >= 0.5f || Mathf.Abs (Input.GetAxis (StickY)) >= 0.5f) {
			float x = Input.GetAxis(StickX);
			// Stick Y is negated so that pushing up gives a positive angle.
			float y = -Input.GetAxis(StickY);
			float d = Mathf.Rad2Deg * Mathf.Atan2(y,x);
			// d is moved into 0 to 360 like angle, then the difference is wrapped into -180 to 180
			// so the ship turns the short way. For example, d = 10 and angle = 350 gives -340,
			// which wraps to 20, so the ship turns by increasing angle.
			if(d < 0.0f) d = 360.0f + d;
			float diff_angle = d - angle;
			if(diff_angle > 180.0f) diff_angle -= 360.0f;
			if(diff_angle < -180.0f) diff_angle += 360.0f;
			GetComponent<SpriteRenderer>().sprite = ship_center;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			// A 2 degree dead zone keeps the ship from wobbling around the stick direction.
			if(diff_angle < -2.0f){
				GetComponent<SpriteRenderer>().sprite = ship_left;
				angle -= turning * 100.0f * Time.deltaTime;
			}
			if(diff_angle > 2.0f){
				GetComponent<SpriteRenderer>().sprite = ship_right;
				angle += turning * 100.0f * Time.deltaTime;
			}
		}

		// Input physique
		if (Input.GetKey (UpKey)) {
			GetComponent<SpriteRenderer> ().sprite = ship_center;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
		}
		
		if (Input.GetKey (LeftKey)) {
			GetComponent<SpriteRenderer> ().sprite = ship_right;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle += turning * 100.0f * Time.deltaTime;
		}
		
		if (Input.GetKey (RightKey)) {
			GetComponent<SpriteRenderer> ().sprite = ship_left;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle -= turning * 100.0f * Time.deltaTime;
		}

		// Input OSC
		if (receiveButton == 3) {
			GetComponent<SpriteRenderer> ().sprite = ship_right;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle += turning * 100.0f * Time.deltaTime;
		}

		if (receiveButton == 2) {
			GetComponent<SpriteRenderer> ().sprite = ship_center;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
		}

		if (receiveButton == 1) {
			GetComponent<SpriteRenderer> ().sprite = ship_left;
			movement = movement + direction * acceleration * 100.0f * Time.deltaTime;
			angle -= turning * 100.0f * Time.deltaTime;
		}

		// Power up : blink
		GetComponent<SpriteRenderer> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		if (Input.GetKey (BlinkButton)) {
			GetComponent<SpriteRenderer> ().color = new Color (1.0f, 1.0f, 1.0f, 0.2f);
		}

		// Power up : boom
		if (Input.GetKey (ExplodeButton)) {
			Death();
		}

		// Angle
		if (angle >= 360.0f) {
			angle -= 360.0f;
		}
		if (angle < 0.0f) {
			angle += 360.0f;
		}

		// Vitesse maximum
		Vector3 normalized = movement.normalized;
		float	speed = movement.magnitude;
		// The cap keeps the direction and only shortens the length.
		if (speed > max_speed) {
			movement = normalized * max_speed;
		}

		// Tourner le vaisseau
		transform.eulerAngles = new Vector3 (0, 0, angle);

		// Bouger le vaisseau
		transform.position = transform.position + (movement) * 0.1f;

		// Temps de respawn
		deadCounter -= Time.deltaTime;

		// Respawn si le compteur tombe à zéro
		if (isDead && deadCounter < 0.0f) {
			// Respawn undoes Death: start position, zero velocity, explosion back off screen, and
			// the same aim at the origin as in Start.
			isDead = false;
			transform.position = startingPos;
			movement = Vector3.zero;
			explosion.transform.position = new Vector3 (9999, 9999, 0);
			Vector3 diff = new Vector3(-1.0f * transform.position.x,
			                           -1.0f * transform.position.y,
			                           0.0f);
			angle = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
		}

		// Animation de l'explosion : elle grossit un peu entre le moment où il meurt et où il réapparait
		if (deadCounter > 0.0f) {
			// deadCounter is only set in Death, so the explosion grows by 0.01 per frame only
			// while the ship waits to respawn.
			explosion.transform.localScale += new Vector3(0.01f,0.01f,0);
		}

	}

	// Meurt
	private void Death() {
		// The guard makes repeated hits, invisibility or the explode button do nothing while the
		// ship is already dead.
		if(!isDead){

			// Affiche l'explosion
			explosion.transform.position = transform.position;
			explosion.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
			// Moving the ship off screen also fires OnBecameInvisible; the isDead guard absorbs
			// that call.
			transform.position = new Vector3(9999,9999,0);

			// Joue le son
			GameObject.Find("explosion-sound").GetComponent<AudioSource>().Play();

			// Prépare le respawn
			isDead = true;
			deadCounter = respawn_time;

			// Si le joueur avait puis l'item, il l'a fait respawn
			if(item_carry){
				// A carried item goes back to its spawn, so it is never lost with the ship.
				item_carry.GetComponent<item>().Respawn();
				item_carry = null;
			}
		}
	}

	//! Prend un item
	private void TakeItem(GameObject item) {
		int itemID = item.GetComponent<global::item>().item_id;
		// An item can only be taken if no ship holds it and this player has not delivered it yet.
		if (!item.GetComponent<global::item> ().isTaken && !collectedItems[itemID] ) {
			item.GetComponent<global::item>().target = gameObject;
			item.GetComponent<global::item>().isTaken = true;
			item_carry = item;
		}
	}

	//! Retourne un colis
	private void BringBackItem(GameObject item) {

		int itemID = item.GetComponent<global::item>().item_id;

		// Enregistrement de l'item comme collecté
		collectedItems [itemID] = true;

		// Affiche l'item dans le collection
		collection.GetComponent<collection> ().elements [itemID].SetActive(true);

		// Fait respawn l'item dans sa liste
		item_carry.GetComponent<global::item>().Respawn();
		item_carry = null;

		// Augmente le nombre d'objets collectés
		nb_collected++;

		// Lance la musique en mode accéléré
		if (nb_collected >= 4 && !stressMusicStarted) {
			// The flag is static, so the fast music starts once for all ships; Start clears it for
			// each match.
			stressMusicStarted = true;
			GameObject.Find("music").GetComponent<AudioSource>().Stop();
			GameObject.Find("music-fast").GetComponent<AudioSource>().Play();
		}

		// Scène de win
		if (nb_collected >= 7) {
			// The scene name comes from the player, so player 2 loads "win2".
			Application.LoadLevel("win" + player_id);
		}
	}

	//! Détecter les collisions
	void OnTriggerEnter2D(Collider2D coll) {

		// Collision
		if (coll.gameObject.name == "sun") {
			// Hitting the sun makes it laugh, while a crash between ships makes it sad; both kill
			// this ship.
			GameObject.Find("sun").GetComponent<sun>().Laught();
			Death ();
		} 

		// Collision
		if (coll.gameObject.tag  == "player") {
			GameObject.Find("sun").GetComponent<sun>().Sad();
			Death ();
		} 

		// Collision
		if (coll.gameObject.tag  == "item" && !item_carry) {
			TakeItem (coll.gameObject); 
		}

		// Collision
		if (coll.gameObject.name != null && coll.gameObject.name == "earth"&& item_carry) {
			BringBackItem (item_carry);
		}
	}

	//! Si le vaisseau sort de la vue, comme entre le moment où il meurt et où il réapparait.
	void OnBecameInvisible() {
		// Leaving the view kills the ship. isExiting stops this during quit, when renderers also
		// become invisible.
		if (!isExiting) {
			Death();
		}
	}

	//! Quand le programme est fermé, permet de ne pas faire sortir le vaissea en boucle
	void OnApplicationQuit() {
		isExiting = true;
	}
}
