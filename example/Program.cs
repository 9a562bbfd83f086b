// The start, the host's part that Unity plays: it builds the scene in code and plays it from commands typed on standard input,
// one a line, each followed by one frame: click X Z, press TEXT, type TEXT, wait N.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	static void Main()
	{
		buildScene();
		play(Console.In, Console.Out);
	}

	// A fresh scene: the GameManager with its ship prefabs, the wind's marker and the sea.
	public static GameManager buildScene()
	{
		Engine.Reset();
		GameManager manager = new GameObject("Spielleitung").AddComponent<GameManager>();
		manager.customGUI = new GUISkin();
		manager.minShip = shipPrefab(0, 20);
		manager.medShip = shipPrefab(1, 30);
		manager.maxShip = shipPrefab(2, 40);
		GameObject wind = new GameObject("Wind");
		wind.AddComponent<Wind>();
		wind.AddComponent<Renderer>();
		// A flat box as wide as the 80 by 60 units the camera shows, so a click on open water
		// still hits a collider.
		new GameObject("Meer").AddComponent<Collider>().size = new Vector3(80, 0, 60);
		return manager;
	}

	static GameObject shipPrefab(int size, int health)
	{
		GameObject prefab = placeholder("Schiff");
		Ship ship = prefab.AddComponent<Ship>();
		ship.size = size;
		ship.maxHealth = health;
		ship.health = health;
		ship.rangedHit = placeholder("Kanonentreffer");
		ship.meleeHit = placeholder("Säbeltreffer");
		ship.improvedHullHit = placeholder("Rumpftreffer");
		prefab.AddComponent<Collider>().size = new Vector3(1.5f, 1, 1.5f);
		prefab.AddComponent<Rigidbody>();
		child(prefab, "Sail").AddComponent<Renderer>();
		child(prefab, "Feuer").AddComponent<ParticleSystem>();
		child(prefab, "Nahkampfbereich").AddComponent<Projector>().enabled = false;
		child(prefab, "Fernkampfbereich").AddComponent<Projector>().enabled = false;
		return prefab;
	}

	// A prefab, or blank art: not live, only its copies play.
	static GameObject placeholder(string name)
	{
		GameObject obj = new GameObject(name);
		// Out of the roots, its behaviours get no frames or collisions, and it is never listed.
		Engine.roots.Remove(obj);
		return obj;
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent.transform);
		return obj;
	}

	public static void play(TextReader input, TextWriter output)
	{
		// Keeps float.Parse and the F1 output on a dot, as the tests expect, whatever the
		// machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		for (string line; (line = input.ReadLine()) != null; )
		{
			// Only the first space splits, so the text of press and type may hold spaces, as in "2
			// Mannschaften".
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : "";
			int frames = 1;
			// An unknown or empty command is skipped: no frame runs and nothing is printed.
			if (words[0] == "click")
			{
				float[] point = rest.Split(' ').Select(float.Parse).ToArray();
				Input.Click(Camera.main.WorldToScreenPoint(new Vector3(point[0], 0, point[1])));
			}
			else if (words[0] == "press")
				GUI.pressed = rest;
			else if (words[0] == "type")
				GUI.typed = rest;
			else if (words[0] == "wait")
				frames = int.Parse(rest);
			else
				continue;
			for (int i = 0; i < frames; i++)
				Engine.Frame();
			output.WriteLine("> " + line);
			foreach (string text in Engine.screen)
				output.WriteLine(text);
			foreach (GameObject obj in Engine.roots.Where(inSight))
				output.WriteLine(describe(obj));
		}
	}

	static bool inSight(GameObject obj)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(obj.transform.position);
		return obj.transform.GetComponentsInChildren<Renderer>().Length > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	// Name, position and heading, then what its parts show: colours, fire and range circles.
	static string describe(GameObject obj)
	{
		Vector3 p = obj.transform.position;
		Quaternion q = obj.transform.rotation;
		// For a turn about y only, q is (0, sin h/2, 0, cos h/2). A heading of 90 gives q.y = q.w
		// = 0.707, atan2 = pi/4, and times 360/pi that is 90. Adding 360 first lifts negative
		// angles into 0 to 360.
		double heading = (Math.Atan2(q.y, q.w) * 360 / Math.PI + 360) % 360;
		string text = $"{obj.name} bei ({p.x:F1}, {p.z:F1}), Kurs {heading:F0}";
		foreach (Component part in obj.transform.GetComponentsInChildren<Component>())
		{
			if (part is Renderer r)
				text += $", Farbe {r.material.color.r:F1}/{r.material.color.g:F1}/{r.material.color.b:F1}";
			else if (part is ParticleSystem fire && fire.enableEmission)
				text += ", Feuer";
			else if (part is Projector range && range.enabled)
				text += ", Reichweite " + range.orthographicSize;
		}
		return text;
	}
}
