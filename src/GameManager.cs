/*
 * Runs the turn order: with no teams it shows a menu to start two to four teams or load a save,
 * and startGame makes one coloured Player per team. A playerState of 7 ends the active team's
 * turn: that team is set to 0, and the next team gets 6 in round 0 or 1 after that, with
 * roundCounter rising once the last team has played. Start must run before Laden or Speichern,
 * because Start makes the save system.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	public int movesPerRound=2;
	public int changeWindEvery=3;
	public int roundCounter;
	
	public GameObject minShip;
	public GameObject medShip;
	public GameObject maxShip;
	
	public GUISkin customGUI;
	
	public List<Player> players = new List<Player>();
	
	private int activePlayer;
	private SaveSystem saveSystem;
	private string message=string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		saveSystem = new SaveSystem();
		saveSystem.manager = this;
	}
	
	public void startGame(int nPlayers)
	{
		Color[] colors = {Color.red, Color.blue, Color.green, Color.yellow};
		for (int i=0; i<nPlayers; i++)
		{
			Player newPlayer = new GameObject("Mannschaft "+(i+1)).AddComponent<Player>();
			newPlayer.playerNumber=i;
			newPlayer.manager=this;
			// More than four teams would run past the four colours and throw, and the menu offers
			// only two to four.
			newPlayer.playerColor=colors[i];
			players.Add(newPlayer);
		}
		activePlayer=0;
		players[activePlayer].playerState = roundCounter==0 ? 6 : 1;
	}
	
	public void destroyShip(Ship attacker, Ship target)
	{
		if (attacker.hasCutlass && (target.transform.position-attacker.transform.position).magnitude<attacker.meleeDistance)
			target.takeOver(attacker.owner);
		else
			target.sink();
	}
	
	void OnGUI()
	{
		if (players.Count==0)
		{
			GUI.Box(new Rect(0.5f*Screen.width-128,0.3f*Screen.height,256,256),"Neues Spiel");
			for (int n=2; n<=4; n++)
			{
				if (GUI.Button(new Rect(0.5f*Screen.width-96,0.3f*Screen.height+48*(n-1),192,32),n+" Mannschaften"))
					startGame(n);
			}
			if (GUI.Button(new Rect(0.5f*Screen.width-96,0.3f*Screen.height+192,192,32),"Laden") && !saveSystem.Load())
				message="Kein Spielstand";
			GUI.Label(new Rect(0.5f*Screen.width-96,0.3f*Screen.height+256,192,32),message);
			return;
		}
		
		if (players[activePlayer].playerState==7)
		{
			players[activePlayer].playerState=0;
			activePlayer++;
			if (activePlayer>=players.Count)
			{
				activePlayer=0;
				roundCounter++;
				// With changeWindEvery at 3, the wind changes as roundCounter reaches 3, 6, 9 and
				// so on, and a value of 0 would throw on the modulo.
				if (roundCounter%changeWindEvery==0)
					FindObjectOfType<Wind>().change();
			}
			players[activePlayer].playerState = roundCounter==0 ? 6 : 1;
		}
		
		players[activePlayer].showPlayerGUI();
		
		if (GUI.Button(new Rect(16,16,192,32),"Speichern"))
			saveSystem.Save();
	}
}
