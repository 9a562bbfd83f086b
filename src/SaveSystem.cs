/*
 * Converts the running game to and from a JSON file. Save copies GameManager settings and every
 * player's ships into a SaveState and writes it under Application.persistentDataPath. Load reads
 * the file back, restores the settings and has the manager start a game with the saved player
 * count. It then recreates each ship through that player's AddShip. SaveState holds only numbers,
 * strings, bools and lists, so JsonUtility can serialize it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// JsonUtility uses the public field names as JSON keys, so renaming a field stops existing files
/// from filling it.
/// </summary>
[Serializable()]
public class SaveState
{
	[Serializable()]
	public struct shipSave
	{
		public float posX;
		public float posY;
		public float posZ;
		
		/// <summary>
		/// Rotation is stored as four quaternion components; Load rebuilds it with the
		/// constructor's x, y, z, w order.
		/// </summary>
		public float rotW;
		public float rotX;
		public float rotY;
		public float rotZ;
		
		public int size;
		public string name;
		public int maxHealth;
		public int health;
		public bool hasCanon;
		public bool hasFixedCanon;
		public bool hasImprovedHull;
		public bool hasRangedCanon;
		public bool hasCutlass;
		public bool hasOar;
		public bool hasRam;
		public int ramDamage;
	}
	
	[Serializable()]
	public struct playerSave
	{
		  /// <summary>
		  /// Ships keep the order of player.ownedShips, and players keep the order of
		  /// manager.players.
		  /// </summary>
		  public List<shipSave> ownedShips;
	}
	public int changeWindeEvery;
	public int movesPerRound;
	public int playedRounds;
	
	public int nPlayers;
	
	public List<playerSave> players;
}

public class SaveSystem
{
	public SaveState savedGame;

	public GameManager manager;
	public void Save() 
	{

		// A fresh SaveState each call keeps data from an earlier save or load from carrying over;
		// WriteAllText then replaces the whole file.
		savedGame = new SaveState();

		savedGame.changeWindeEvery = manager.changeWindEvery;
		savedGame.movesPerRound = manager.movesPerRound;
		savedGame.playedRounds = manager.roundCounter;
		
		savedGame.nPlayers = manager.players.Count;
		
		savedGame.players = new List<SaveState.playerSave>();
		
		foreach (Player player in manager.players)
		{
			SaveState.playerSave newPlayer;
			newPlayer.ownedShips = new List<SaveState.shipSave>();
			
			foreach (Ship ship in player.ownedShips)
			{
				SaveState.shipSave newShip;
				
				newShip.posX = ship.transform.position.x;
				newShip.posY = ship.transform.position.y;
				newShip.posZ = ship.transform.position.z;
				
				newShip.rotW = ship.transform.rotation.w;
				newShip.rotX = ship.transform.rotation.x;
				newShip.rotY = ship.transform.rotation.y;
				newShip.rotZ = ship.transform.rotation.z;
				
				newShip.size = ship.size;
				newShip.name = ship.designation;
				newShip.maxHealth = ship.maxHealth;
				newShip.health = ship.health;
				newShip.hasCanon = ship.hasCanon;
				newShip.hasFixedCanon = ship.hasFixedCanon;
				newShip.hasImprovedHull = ship.hasImprovedHull;
				newShip.hasRangedCanon = ship.hasRangedCanon;
				newShip.hasCutlass = ship.hasCutlass;
				newShip.hasOar = ship.hasOar;
				newShip.hasRam = ship.hasRam;
				newShip.ramDamage = ship.ramDamage;
				
				newPlayer.ownedShips.Add(newShip);
			}
			savedGame.players.Add(newPlayer);
		}
		
		File.WriteAllText(Application.persistentDataPath + "/savedGames.bs4", JsonUtility.ToJson(savedGame));
	}
	public bool Load() 
	{

		// With no file, nothing on the manager is changed and false is returned.
		if(File.Exists(Application.persistentDataPath + "/savedGames.bs4"))
		{
			savedGame = JsonUtility.FromJson<SaveState>(File.ReadAllText(Application.persistentDataPath + "/savedGames.bs4"));

			manager.changeWindEvery = savedGame.changeWindeEvery;
			manager.movesPerRound = savedGame.movesPerRound;
			manager.roundCounter = savedGame.playedRounds;
			
			// startGame must run before the loop, because ships are added to manager.players by
			// the same index as the saved list.
			manager.startGame(savedGame.nPlayers);
			
			for (int playerIndex=0; playerIndex<=savedGame.nPlayers-1; playerIndex++)
			{
				foreach (SaveState.shipSave saveShip in savedGame.players[playerIndex].ownedShips)
				{
					// AddShip replaces posY with -0.2, so the stored height does not change the
					// restored ship.
					Vector3 shipPos = new Vector3(saveShip.posX,saveShip.posY,saveShip.posZ);
					Ship newShip = manager.players[playerIndex].AddShip(shipPos, saveShip.size);
					
					// The rotation is applied after AddShip, which spawns every ship with the
					// identity rotation.
					newShip.transform.rotation = new Quaternion(saveShip.rotX, saveShip.rotY, saveShip.rotZ, saveShip.rotW);
					
					newShip.designation = saveShip.name;
					newShip.maxHealth = saveShip.maxHealth;
					newShip.health = saveShip.health; 
					newShip.hasCanon = saveShip.hasCanon;
					newShip.hasFixedCanon = saveShip.hasFixedCanon;
					newShip.hasImprovedHull = saveShip.hasImprovedHull;
					newShip.hasRangedCanon = saveShip.hasRangedCanon;
					newShip.hasCutlass = saveShip.hasCutlass;
					newShip.hasOar = saveShip.hasOar;
					newShip.hasRam = saveShip.hasRam;
					newShip.ramDamage = saveShip.ramDamage;
				}
			}
			
			return true;
		}
		return false;
	}
}
