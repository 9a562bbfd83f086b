/*
 * Drives one team's turn from mouse input. showPlayerGUI draws the menu and sets playerState,
 * while Update turns clicks into camera raycasts and moves that state forward. States 2–3 pick one
 * of this team's ships and a direction for Ship.move, 4–5 pick one of its ships and an enemy
 * target for Ship.attack, and 6 places a named first ship. A successful action returns to 1, or
 * sets 7 once movesDone reaches manager.movesPerRound. selectedShip carries the first click of a
 * pair to the second, and AddShip creates ships and registers them with this player.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour {
	
	public int playerNumber;
	public int playerState;
	private Ship selectedShip;
	public GameManager manager;
	public int movesDone;
	
	/// <summary>
	/// Ships owned by this player fade their sail material toward this color every physics step.
	/// </summary>
	public Color playerColor=Color.grey;
	
	public List<Ship> ownedShips = new List<Ship>();
	
	/// <summary>
	/// Text typed into the state-6 name field; showPlayerGUI rewrites it each GUI pass, and Update
	/// copies it onto the placed ship.
	/// </summary>
	private string firstShipName=string.Empty;
	
	// Update is called once per frame
	void Update () 
	{
		// a click on Zurück or Speichern (y from below) is not for the sea
		if ((playerState>=2 && playerState<=5 && new Rect(Screen.width-208,16,192,32).Contains(Input.mousePosition)) || new Rect(16,Screen.height-48,192,32).Contains(Input.mousePosition))
			return;
		// Input.mousePosition counts y from the bottom, so the rect at y 16–48 covers the GUI
		// button drawn at Screen.height-48 from the top; on a 600-pixel screen both span 552–584
		// from the top. States 1 and 7 have no click handling here.
		switch (playerState)
		{
		case 2:
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 					RaycastHit hit;
 					// Only a ship owned by this player is accepted; a miss or an enemy ship leaves
 					// the state at 2.
 					if (Physics.Raycast (ray, out hit) && hit.transform.GetComponent<Ship>() && hit.transform.GetComponent<Ship>().owner==this )
					{
						selectedShip = hit.transform.GetComponent<Ship>();
						playerState++;
					}
				}
			}
			break;
		case 3:
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 					RaycastHit hit;
					if (Physics.Raycast (ray, out hit))
					{
						// move returns false when the wind cancels the step, so the state stays at
						// 3 and the player can click another direction.
						if (selectedShip.move(hit.point))
						{
							movesDone++;
							// With movesPerRound 2, the first action gives movesDone 1 and returns
							// to the menu; the second gives 2, sets state 7 and resets the
							// counter.
							if (movesDone >= manager.movesPerRound){
								playerState=7;
								movesDone=0;
							}
							else
								playerState = 1;
						}
					}
				}
			}
			break;
		case 4:
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 					RaycastHit hit;
 					if (Physics.Raycast (ray, out hit) && hit.transform.GetComponent<Ship>() && hit.transform.GetComponent<Ship>().owner==this )
					{
						selectedShip = hit.transform.GetComponent<Ship>();
						// The range rings are shown before the target is chosen, so the player can
						// see what is reachable.
						selectedShip.showDamageRange();
						playerState++;
					}
				}
			}
			break;
		case 5:
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
 					RaycastHit hit;
					if (Physics.Raycast (ray, out hit) && hit.transform.GetComponent<Ship>() && hit.transform.GetComponent<Ship>().owner!=this )
					{
						// attack returns false when the target is outside every range the ship's
						// weapons allow, which leaves state 5 open for another target.
						if (selectedShip.attack(hit.transform.GetComponent<Ship>()))
						{
							selectedShip.hideDamageRange();
							movesDone++;
							if (movesDone >= manager.movesPerRound){
								playerState=7;
								movesDone=0;
							}
							else
								playerState = 1;
						}
					}
				}
			}
			break;
		case 6:
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast (ray, out hit))
					{
						// AddShip sets size and owner but not equipment or name, so the cannon and
						// the typed name are assigned afterwards.
						Ship newShip = AddShip(hit.point,1);
						newShip.hasCanon=true;
						newShip.designation=firstShipName;
						
						playerState=7;
					}
				}
			}
			break;
		
		}
	}
	
	/// <summary>
	/// Uses GUI calls, so it only works when called during an OnGUI pass; the state-1 buttons here
	/// are what start a move or an attack.
	/// </summary>
	public void showPlayerGUI()
	{
		switch (playerState)
		{
		case 1:
			{
				GUI.Box(new Rect(0.5f*Screen.width-128,0.8f*Screen.height-64,256,176), "Mannschaft "+(playerNumber+1)+":");
				
				// A team with no ships gets a single button that ends its turn by jumping to 7.
				if (ownedShips.Count>0)
				{
				if (GUI.Button(new Rect(0.5f*Screen.width-96,0.8f*Screen.height,192,32),"Bewegen") )
				{
						playerState=2;
				}
				if (GUI.Button(new Rect(0.5f*Screen.width-96,0.8f*Screen.height+48,192,32),"Angreifen") )
				{
						playerState=4;
				}
				}
				else if (GUI.Button(new Rect(0.5f*Screen.width-96,0.8f*Screen.height,192,32),"Keine Schiffe...") )
				{
						playerState=7;
				}
				
			}
			break;
		case 2:
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-48,256,32),"Mannschaft "+(playerNumber+1)+": Schiff auswählen");
			break;
		case 3:
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-48,256,32),"Mannschaft "+(playerNumber+1)+": Richtung auswählen");
			break;
		case 4:
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-48,256,32),"Mannschaft "+(playerNumber+1)+": Schiff auswählen");
			break;
		case 5:
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-48,256,32),"Mannschaft "+(playerNumber+1)+": Ziel auswählen");
			break;
		case 6:
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-96,256,32),"Mannschaft "+(playerNumber+1)+": Schiff platzieren!");
			GUI.Label(new Rect(0.5f*Screen.width-128,Screen.height-48,64,32),"Name:");
			// Naming the text field and focusing it on every pass lets the player type without
			// clicking into it first.
			GUI.SetNextControlName("shipName");
			firstShipName=GUI.TextField(new Rect(0.5f*Screen.width-64,Screen.height-56,192,48),firstShipName);
			GUI.FocusControl ("shipName");
			
			break;
		}
		
		if (playerState>=2 && playerState<=5)
		{
			// selectedShip keeps the last pick, so its range rings are switched off whichever
			// state is left; before any pick it is null.
			if (GUI.Button(new Rect(Screen.width-208,Screen.height-48,192,32),"Zurück") )
			{
					playerState=1;
					if ( selectedShip!=null )
							selectedShip.hideDamageRange();
			}
		}
		
	}
	
	public Ship AddShip(Vector3 shipPos, int size)
	{
		// Every ship spawns at height -0.2, whatever y is passed in, including positions restored
		// from a save.
		shipPos.y = -.2f;
		GameObject newShip;
		// Sizes 0, 1 and 2 map to the minShip, medShip and maxShip prefabs; any other value falls
		// back to medShip with size 1.
		switch (size)
		{
		case 0:
			newShip = (GameObject)Instantiate(manager.minShip,shipPos,Quaternion.identity);
			newShip.GetComponent<Ship>().size = 0;
			break;
		case 1:
			newShip = (GameObject)Instantiate(manager.medShip,shipPos,Quaternion.identity);
			newShip.GetComponent<Ship>().size = 1;
			break;
		case 2:	
			newShip = (GameObject)Instantiate(manager.maxShip,shipPos,Quaternion.identity);
			newShip.GetComponent<Ship>().size = 2;
			break;
		default: 
			newShip = (GameObject)Instantiate(manager.medShip,shipPos,Quaternion.identity);
			newShip.GetComponent<Ship>().size = 1;
			break;
		}
		// The ship is registered and its owner set before it is returned, because Ship's
		// FixedUpdate and OnGUI read owner.
		ownedShips.Add(newShip.GetComponent<Ship>());
		newShip.GetComponent<Ship>().owner = this;
		
		return newShip.GetComponent<Ship>();
	}
}
