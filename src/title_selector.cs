/*
 * Moves a menu cursor over two columns and three rows using arrow keys or joystick buttons. On
 * confirm, it loads the tutorial or starts a match. The chosen player count is kept in a static
 * field, and each spaceship checks it in Start to turn itself off when its id is higher.
 */
using UnityEngine;

public class title_selector : MonoBehaviour {

	public static int NbPlayers = 4;
	private int xPos;
	private int yPos;
	private Vector3 StartPos;
	private bool stickReleased = true;

	// Use this for initialization
	void Start () {
		StartPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {

		// Touch nb players
		if (Input.GetKeyDown (KeyCode.RightArrow) 
		    || Input.GetKeyDown (KeyCode.LeftArrow)) {
			xPos = xPos == 1 ? 0 : 1;
		}
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			yPos--;
			// Adding 3 before the modulo wraps upward moves: row 0 goes to -1, then to 2.
			yPos = (yPos + 3) % 3;
		}
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			yPos++;
			yPos = Mathf.Abs (yPos % 3);
		}

		// Manette nb players
		if (Input.GetKeyDown (KeyCode.JoystickButton7) 
		    || Input.GetKeyDown (KeyCode.JoystickButton8)) {
			xPos = xPos == 1 ? 0 : 1;
		}

		if (Input.GetKeyDown (KeyCode.JoystickButton5)) {
			yPos--;
			yPos = (yPos + 3) % 3;
		}

		if (Input.GetKeyDown (KeyCode.JoystickButton6)) {
			yPos++;
			yPos = Mathf.Abs (yPos % 3);
		}

		// Move
		transform.position = new Vector3(StartPos.x + xPos * 1.7f, StartPos.y - yPos * 0.75f, 0);

		// Tutorial
		if (yPos == 2) transform.position = new Vector3(StartPos.x + 0.8f, StartPos.y - 1.65f, 0);

		// Si une touche est pressée
		if (Input.GetKeyDown (KeyCode.JoystickButton16) || Input.GetKeyDown (KeyCode.Space)) {
		
			if(yPos == 2){
				Application.LoadLevel ("tutorial");
			}else{
				// Row 0 gives 1 or 2 players and row 1 gives 3 or 4. For example, row 1 and column
				// 0 give 1*2+0+1 = 3.
				NbPlayers = yPos*2 + xPos+1;
				Application.LoadLevel ("solar2");
			}
			
		}
	}
}
