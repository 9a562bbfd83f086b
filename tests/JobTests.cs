/*
 * Plays the game end to end through Program.play and checks the text it prints. The constructor
 * points saves at a new temporary folder and builds a fresh scene. A test may then change the
 * medium ship prefab (upgrades or starting health) before newGame places one ship per team, and
 * the 30 that health() looks for matches that prefab's maxHealth. Each command's screen is picked
 * by its index in the script, counted from 0.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each job of the game played from the start, through the runner of example/.
public class JobTests
{
	GameManager manager;

	public JobTests()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		manager = Program.buildScene();
	}

	Ship prefab { get { return manager.medShip.GetComponent<Ship>(); } }

	// The screens after each command of the script, the first at [0].
	static string[] play(string script)
	{
		StringWriter output = new StringWriter();
		Program.play(new StringReader(script), output);
		// Each command's output starts with "> ", so the split leaves an empty piece first, which
		// Skip(1) drops, and each screen then begins with its own command, as screens[1] of the
		// turn test shows.
		return output.ToString().Split("> ").Skip(1).ToArray();
	}

	// A new game of one team a ship, each "Name X Z".
	static string newGame(params string[] ships)
	{
		string script = "press " + ships.Length + " Mannschaften\n";
		foreach (string ship in ships)
			script += "type " + ship.Split(' ', 2)[0] + "\nclick " + ship.Split(' ', 2)[1] + "\n";
		return script + "wait 100";
	}

	/// <summary>
	/// When the name is not followed by a health line, the group is empty and int.Parse throws
	/// FormatException, which fails the test.
	/// </summary>
	static int health(string screen, string name) { return int.Parse(Regex.Match(screen, name + "\n(\\d+) von 30").Groups[1].Value); }

	[Fact]
	public void NewGamePlacesEachTeamsFirstShip()
	{
		Assert.Contains("[2 Mannschaften]\n[3 Mannschaften]\n[4 Mannschaften]", play("wait 1")[0]);
		string[] screens = play(newGame("Anna 0 0", "Berta 0 -4"));
		// The screens of newGame with two ships run like this: 0 is the press, 1 and 2 are Anna's
		// type and click, 3 and 4 are Berta's, and 5 is the wait.
		Assert.Contains("Mannschaft 1: Schiff platzieren!", screens[0]);
		Assert.Contains("Mannschaft 2: Schiff platzieren!", screens[2]);
		Assert.Contains("Mannschaft 1:\n[Bewegen]\n[Angreifen]", screens[5]);
		Assert.Contains("Anna\n30 von 30\nBerta\n30 von 30", screens[5]);
		Assert.Contains("Schiff bei (0.0, -4.0), Kurs 0, Farbe 0.0/0.0/1.0\n", screens[5]);
	}

	[Fact]
	public void TurnPassesAfterMovesPerRoundAndRoundsGoOn()
	{
		play(newGame("Anna 0 0", "Berta 0 -4"));
		// The click at (-28.8, 26.8) lands at screen (112, 568), which the GUI flips to (112, 32),
		// inside the Speichern button's rect.
		string[] screens = play("press Bewegen\npress Zurück\npress Bewegen\nclick 0 0\nclick -28.8 26.8\nclick 28.8 -26.8\npress Bewegen\nclick 0 0\nclick 5 0\npress Bewegen\nclick 0 0\nclick 5 0\n"
			+ "press Bewegen\nclick 0 -4\nclick -5 -4\npress Bewegen\nclick 0 -4\nclick -5 -4");
		Assert.Contains("Mannschaft 1: Schiff auswählen\n[Zurück]", screens[0]);
		Assert.StartsWith("press Zurück\nMannschaft 1:\n[Bewegen]", screens[1]);
		Assert.Contains("Mannschaft 1:\n[Bewegen]", screens[8]);
		Assert.Contains("Mannschaft 2:\n[Bewegen]", screens[11]);
		Assert.Contains("Mannschaft 1:\n[Bewegen]", screens[17]);
		Assert.Equal(2, manager.roundCounter);
	}

	[Fact]
	public void ShipsSailThreeUnitsAStepWithOarsAndWind()
	{
		play(newGame("Anna 0 0", "Berta 0 -4"));
		string[] screens = play("press Bewegen\nclick 0 0\nclick 5 0\nwait 150\npress Bewegen\nclick 3 0\nclick 3 -5\nwait 150\n"
			+ "press Bewegen\nclick 0 -4\nclick 0 0\nwait 150");
		Assert.Contains("Schiff bei (2.9, 0.0), Kurs 90", screens[3]);
		Assert.Contains("Schiff bei (2.9, -5.9), Kurs 180", screens[7]);
		Assert.Contains("Mannschaft 2: Richtung auswählen", screens[11]);
		Assert.Contains("Schiff bei (0.0, -4.0)", screens[11]);

		// buildScene resets the engine and makes new prefabs, so the earlier scene and the earlier
		// prefab changes are gone, and prefab now reads the new manager's ship.
		manager = Program.buildScene();
		prefab.hasOar = true;
		play(newGame("Anna 0 0", "Berta 10 10"));
		screens = play("press Bewegen\nclick 0 0\nclick 0 5\nwait 150\npress Bewegen\nclick 0 3\nclick 5 3\nwait 150");
		Assert.Contains("Schiff bei (0.0, 2.9)", screens[3]);
		Assert.Contains("Schiff bei (5.9, 2.9)", screens[7]);
	}

	[Fact]
	public void AttacksHitWithinTheirRangeOnly()
	{
		prefab.hasFixedCanon = true;
		play(newGame("Anna 0 0", "Berta 0 -4", "Cora 12 -20"));
		string[] screens = play("press Angreifen\nclick 0 0\nclick 12 -20\nclick 0 -4\npress Angreifen\nclick 0 0\nclick 0 -4");
		Assert.Contains("Mannschaft 1: Ziel auswählen", screens[2]);
		// Cora is about 23.3 units from Anna (12² + 20² = 544), out of reach, while Berta, 4 units
		// away, is hit.
		Assert.Equal(30, health(screens[2], "Cora"));
		Assert.Equal(15, health(screens[3], "Berta"));
		Assert.InRange(health(screens[6], "Berta"), 1, 10);

		manager = Program.buildScene();
		prefab.hasImprovedHull = true;
		prefab.hasRangedCanon = true;
		play(newGame("Anna 0 0", "Berta 0 -7"));
		screens = play("press Angreifen\nclick 0 0\nclick 0 -7\npress Angreifen\nclick 0 0\nclick 0 -7");
		// The projectors are listed in child order, Nahkampfbereich then Fernkampfbereich, so 3 is
		// the melee circle and 8 the ranged one.
		Assert.Contains("Reichweite 3, Reichweite 8", screens[1]);
		Assert.DoesNotContain("Reichweite", screens[2]);
		Assert.Equal(30, health(screens[2], "Berta"));
		Assert.InRange(health(screens[5], "Berta"), 16, 25);
	}

	[Fact]
	public void DestroyedShipsAreBoardedOrSunk()
	{
		prefab.health = 5;
		play(newGame("Anna 0 0", "Berta 2 0", "Cora 0 -4"));
		string[] screens = play("press Angreifen\nclick 0 0\nclick 0 -4\npress Angreifen\nclick 0 0\nclick 2 0\npress Keine Schiffe...\npress Keine Schiffe...\nwait 80");
		// Index 2 is the screen after Anna's first attack, on Cora, and 5 the one after her attack
		// on Berta; 6 and 7 are the two passes, and 8 comes after 80 more frames.
		Assert.DoesNotContain("Cora", screens[2]);
		Assert.Contains("Schiff bei (0.0, -4.0)", screens[2]);
		Assert.Equal(15, health(screens[5], "Berta"));
		Assert.Equal(2, manager.players[0].ownedShips.Count);
		Assert.Contains("Mannschaft 2:\n[Keine Schiffe...]", screens[5]);
		Assert.Contains("Mannschaft 3:\n[Keine Schiffe...]", screens[6]);
		Assert.Contains("Mannschaft 1:\n[Bewegen]", screens[7]);
		Assert.Contains("Schiff bei (2.0, 0.0), Kurs 0, Farbe 1.0/0.0/0.0", screens[8]);
		Assert.DoesNotContain("Schiff bei (0.0, -4.0)", screens[8]);
	}

	[Fact]
	public void RamDamagesTheEnemyItTouchesAndStops()
	{
		prefab.hasRam = true;
		play(newGame("Anna 0 0", "Berta 0 -4"));
		string screen = play("press Bewegen\nclick 0 0\nclick 0 -5\nwait 150")[3];
		Assert.Equal(20, health(screen, "Berta"));
		Assert.Equal(30, health(screen, "Anna"));
		Assert.Contains("Schiff bei (0.0, -2.5)", screen);
	}

	[Fact]
	public void WindTurnsEveryChangeWindEveryRounds()
	{
		Wind wind = Object.FindObjectOfType<Wind>();
		wind.direction = 4; // no direction that change() draws
		manager.changeWindEvery = 2;
		manager.movesPerRound = 1;
		play(newGame("Anna 0 0", "Berta 0 -4"));
		Assert.Equal(4, wind.direction);
		string screen = play("press Bewegen\nclick 0 0\nclick 5 0\npress Bewegen\nclick 0 -4\nclick -5 -4\nwait 1")[6];
		Assert.InRange(wind.direction, 0, 3);
		// The wind's heading shows as (direction + 2) % 4 * 90 degrees, so direction 1 gives 270
		// and direction 3 gives 90.
		Assert.Contains("Wind bei (0.0, 0.0), Kurs " + (wind.direction + 2) % 4 * 90, screen);
	}

	[Fact]
	public void ShipsShowNameHealthSailAndFire()
	{
		prefab.health = 7;
		play(newGame("Anna 0 0", "Berta 0 -4"));
		string screen = play("wait 100")[0];
		Assert.Contains("Anna\n7 von 30", screen);
		Assert.Contains("Schiff bei (0.0, 0.0), Kurs 0, Farbe 1.0/0.0/0.0, Feuer", screen);
		Assert.Contains("Schiff bei (0.0, -4.0), Kurs 0, Farbe 0.0/0.0/1.0, Feuer", screen);
	}

	[Fact]
	public void SavedGameLoadsIntoANewGame()
	{
		Assert.Contains("Kein Spielstand\n", play("press Laden")[0]);
		prefab.hasOar = true;
		play(newGame("Anna 0 0", "Berta 0 -4") + "\npress Bewegen\nclick 0 0\nclick 5 0\nwait 150\npress Speichern");
		// Speichern writes savedGames.bs4 under the temporary folder set in the constructor, so
		// each test starts without a save.
		Assert.Contains("\"name\":\"Berta\"", File.ReadAllText(Application.persistentDataPath + "/savedGames.bs4"));

		manager = Program.buildScene();
		// The new scene keeps the same persistentDataPath, so Laden finds the game saved above,
		// and [1] is the screen after wait 100.
		string screen = play("press Laden\nwait 100")[1];
		Assert.Contains("Mannschaft 1:\n[Bewegen]", screen);
		Assert.Contains("Anna\n30 von 30\nBerta\n30 von 30", screen);
		Assert.Contains("Schiff bei (5.9, 0.0), Kurs 90, Farbe 1.0/0.0/0.0", screen);
		Assert.Contains("Schiff bei (0.0, -4.0), Kurs 0, Farbe 0.0/0.0/1.0", screen);
		Assert.True(manager.players[0].ownedShips.Single().hasOar);
		Assert.Equal(1, manager.roundCounter);
	}
}
