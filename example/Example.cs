// Does Unity's part for the two scripts: builds the scene that they look up by name, with the values
// that its inspector would set, and plays it from standard input at 60 frames a second.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main reads commands, Build resets and builds the scene, and Tap and Wait advance it. The tests
/// call Build, Tap and Wait directly.
/// </summary>
public static class Example
{
	/// <summary>
	/// These are the units Print reports, one line each, under the names Unit gives them.
	/// </summary>
	static readonly string[] units = { "Sub 1", "Sub 2", "Mine", "Creature" };

	public static void Main()
	{
		Build();
		string line;
		// Reading stops at the end of input, when ReadLine returns null.
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float x = 0f;
			float y = 0f;
			// A line that is not exactly tap with two numbers or wait with one, such as fire or
			// tap 1, prints the usage and skips Print.
			if (words.Length == 3 && words[0] == "tap" && Number(words[1], out x) && Number(words[2], out y))
			{
				Tap(x, y);
			}
			else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out x))
			{
				Wait(x);
			}
			else
			{
				Console.WriteLine("usage: tap X Y | wait SECONDS");
				continue;
			}
			Print();
		}
	}

	public static void Build()
	{
		Engine.Clear();
		Make("Ship", "Player", 0f, 0f, 0.5f).AddComponent<playerData>();

		GameObject button = Make("Player Fire Button", "Untagged", 0f, 0f, 0f);
		// The button carries two AudioSources. GetComponent finds the first, while firing holds
		// the second.
		button.AddComponent<AudioSource>();
		playerShoot cannon = button.AddComponent<playerShoot>();
		cannon.firing = button.AddComponent<AudioSource>();
		cannon.normalHit = Color.white;
		cannon.invisible = new Color(1f, 1f, 1f, 0f);

		Make("ExplosionDepthCharge", "Explosion", 5f, 10.5f, 1f).AddComponent<SpriteRenderer>();
		Make("TargetReticule", "Untagged", 6f, 12.5f, 0f);
		Label("ScoreText");
		Label("MissedSubs").text = "0";
		Label("RELOAD COUNTDOWN");
		Make("Reload Button", "Untagged", 0f, 0f, 0f).AddComponent<Image>();
		// The popup labels are made children, so their object's Transform.Find can reach them by
		// name.
		Label("Hit Score").transform.parent = Make("Hit Score Object", "Untagged", 0f, 0f, 0f).transform;
		Label("Hit Score 2").transform.parent = Make("Hit Score Object 2", "Untagged", 0f, 0f, 0f).transform;

		WaveControl waves = Make("WaveTextObject", "Untagged", 0f, 0f, 0f).AddComponent<WaveControl>();
		waves.nextWaveReady = true;
		waves.subFadeTime = 1.5f;
		Make("Needle", "Needle", -3f, 0f, 1.5f);

		// Sub 1 and the mine run into the ship, Sub 2 passes just below it, the creature through it.
		Unit("Sub 1", "Enemy", -6f, 0f, 6f, 0f, 1f);
		// Its y offset of 0.8 is not below the 0.2 + 0.5 = 0.7 of both radii, so it never touches
		// the ship.
		Unit("Sub 2", "Enemy", -6f, -0.8f, 6f, -0.8f, 1f);
		Unit("Mine", "Enemy Mine", 6f, 0.5f, -6f, 0.5f, 1f);
		Unit("Creature", "Good Creature", 0f, -6f, 0f, 6f, 0.8f);
	}

	public static void Tap(float x, float y)
	{
		Input.Press(new Vector3(x, y, 0f));
		// The press lasts only this one 1/60 s frame, since Frame clears it at the end.
		Engine.Frame(1f / 60f);
	}

	public static void Wait(float seconds)
	{
		// The frame count is rounded: 0.65 s gives 39 frames, and a zero or negative span gives
		// none.
		for (int frame = 0; frame < Math.Round(seconds * 60f); frame++)
		{
			Engine.Frame(1f / 60f);
		}
	}

	static GameObject Make(string name, string tag, float x, float y, float radius)
	{
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.transform.position = new Vector3(x, y, 0f);
		// A zero radius means no collider, so the object takes part in no trigger.
		if (radius > 0f)
		{
			made.AddComponent<Collider2D>().radius = radius;
		}
		return made;
	}

	static Text Label(string name)
	{
		return Make(name, "Untagged", 0f, 0f, 0f).AddComponent<Text>();
	}

	// The unit is built switched off, so that OnEnable sees the values set here.
	static void Unit(string name, string tag, float x, float y, float toX, float toY, float speed)
	{
		GameObject unit = Make(name, tag, x, y, 0.2f);
		unit.active = false;
		unit.AddComponent<SpriteRenderer>();
		unit.AddComponent<AudioSource>();
		if (tag == "Enemy Mine")
		{
			// The mine's explosion sits at the mine's starting point and is made its child.
			Make("Mine Explosion", "Untagged", x, y, 0f).AddComponent<SpriteRenderer>().transform.parent = unit.transform;
		}
		if (tag != "Good Creature")
		{
			unit.AddComponent<ParticleSystem>();
		}
		submarineScript sub = unit.AddComponent<submarineScript>();
		sub.spawner = Make(name + " Spawner", "Untagged", x, y, 0f);
		sub.target = Make(name + " Target", "Untagged", toX, toY, 0f).transform;
		sub.subSpeed = speed;
		sub.startDelayLower = 1f;
		sub.startDelayUpper = 1f;
		sub.objColor = new Color(1f, 1f, 1f, 0f);
		unit.active = true;
	}

	static void Print()
	{
		// Invariant formatting keeps the decimal point a full stop in any culture. Time.time shows
		// two decimals.
		Console.WriteLine(FormattableString.Invariant($"{Time.time:F2} s: score {Shown("ScoreText")}, missed {Shown("MissedSubs")}, {Shown("RELOAD COUNTDOWN")}, popups {Shown("Hit Score")} {Shown("Hit Score 2")}, health {GameObject.Find("Ship").GetComponent<playerData>().health}"));
		foreach (string name in units)
		{
			GameObject unit = GameObject.Find(name);
			// The position prints with two decimals per axis. The word dead is appended only while
			// the script's dead flag is set.
			Console.WriteLine(FormattableString.Invariant($"  {name} {unit.transform.position} alpha {unit.GetComponent<SpriteRenderer>().color.a:F2}{(unit.GetComponent<submarineScript>().dead ? " dead" : "")}"));
		}
	}

	static string Shown(string name)
	{
		// Newlines become spaces, so a two-line popup such as Multi! x2! with its points stays on
		// one quoted line.
		return "'" + GameObject.Find(name).GetComponent<Text>().text.Replace('\n', ' ') + "'";
	}

	static bool Number(string word, out float value)
	{
		// Invariant culture and NumberStyles.Float read 5.7 or -1.2 the same in every locale, and
		// they also accept exponents.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
