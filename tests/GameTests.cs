/*
 * xUnit tests that rebuild the example scene and drive it in 1/60 s frames through Example.Wait
 * and Example.Tap, then check the cannon, units, ship and labels. xUnit makes a new instance for
 * each test, so the constructor's Build gives each test a fresh scene at time zero and a cannon
 * found in it. The Tap helper takes scene times and waits until the given time before pressing. A
 * time that has already passed gives a zero-frame wait, so the tap happens at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays the example's scene; the units set off from their spawners 2 s in and pass the ship
// at about 7 s.
public class GameTests
{
	readonly playerShoot cannon;

	public GameTests()
	{
		Example.Build();
		cannon = GameObject.Find("Player Fire Button").GetComponent<playerShoot>();
	}

	/// <summary>
	/// Worked: Tap(0.1, …) from time 0 waits 6 frames to reach 0.1 s, then taps in a seventh frame,
	/// ending near 0.117 s.
	/// </summary>
	static void Tap(float time, float x, float y)
	{
		Example.Wait(time - Time.time);
		Example.Tap(x, y);
	}

	static string Shown(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static submarineScript Unit(string name)
	{
		return GameObject.Find(name).GetComponent<submarineScript>();
	}

	[Fact]
	public void ATapNearTheShipFiresAndAFarOneIsIgnored()
	{
		Tap(0.1f, 0f, 2f);
		Assert.True(cannon.canon1Ready);
		Assert.Equal(string.Empty, Shown("RELOAD COUNTDOWN"));

		Tap(0.2f, 1f, 1f);
		Assert.False(cannon.canon1Ready);
		Assert.Equal("RELOADING", Shown("RELOAD COUNTDOWN"));
		Assert.Equal(new Vector3(1f, 1f, 0f), GameObject.Find("TargetReticule").transform.position);
		GameObject blast = GameObject.Find("ExplosionDepthCharge");
		// The tap landed near 0.217 s. The blast still sits at its start near 0.867 s and is on
		// the target by about 0.967 s.
		Example.Wait(0.65f);
		Assert.Equal(new Vector3(5f, 10.5f, 0f), blast.transform.position);
		Example.Wait(0.1f);
		Assert.Equal(new Vector3(1f, 1f, 0f), blast.transform.position);
	}

	[Fact]
	public void SinkingOneSubScoresItsPoints()
	{
		Tap(5.7f, -1.2f, -1.1f);
		Example.Wait(2.5f);
		Assert.True(Unit("Sub 2").dead);
		Assert.Equal(100, cannon.score);
		Assert.Equal(" 100", Shown("Hit Score"));
		Example.Wait(1f);
		Assert.Equal("100", Shown("ScoreText"));
	}

	[Fact]
	public void TwoUnitsInOneBlastMultiplyThePoints()
	{
		Tap(5.7f, -1.2f, -0.4f);
		Example.Wait(2.5f);
		Assert.Equal("Multi! x2!\n 800", Shown("Hit Score"));
		Assert.Equal(800, cannon.score);
	}

	[Fact]
	public void AGoodCreatureInTheBlastCostsItsPoints()
	{
		Tap(6.94f, -0.2f, -1.1f);
		Example.Wait(2f);
		Assert.True(Unit("Creature").dead);
		Assert.True(Unit("Sub 2").dead);
		Assert.Equal(" -200", Shown("Hit Score"));
		Assert.Equal(-200, cannon.score);
		Example.Wait(0.1f);
		Assert.Equal("-200", Shown("ScoreText"));
	}

	[Fact]
	public void PowerUpPopupsFollowTheirPrecedence()
	{
		string[] popups = { "FIRING\nBOOST", "SONAR\nBOOST", "FULL\nVISION", "+ HEALTH", "NUKE!" };
		for (int shot = 0; shot < popups.Length; shot++)
		{
			// Shots go every 3 s from 0.1 s. The hit flags are set just after each shot fires and
			// before the 2.2 s wait.
			Tap(0.1f + 3f * shot, -1.2f, 1.4f);
			// The flags are cumulative: shot 0 sets all five and shows FIRING BOOST, while shot 4
			// sets only the nuke. So the popup shown is the earliest boost in the list that was
			// hit.
			cannon.reloadBoostHit = shot <= 0 ? 1 : 0;
			cannon.sonarSpeedBoostHit = shot <= 1 ? 1 : 0;
			cannon.visionBoostHit = shot <= 2 ? 1 : 0;
			cannon.healthBoostHit = shot <= 3 ? 1 : 0;
			cannon.nukeBoostHit = 1;
			Example.Wait(2.2f);
			Assert.Equal(popups[shot], Shown("Hit Score"));
			Assert.Equal(0, cannon.nukeBoostHit);
		}
		Assert.Equal(0, cannon.score);
	}

	[Fact]
	public void TheCannonReloadsAndTheBoostEndsAfter20Seconds()
	{
		Image reloadButton = GameObject.Find("Reload Button").GetComponent<Image>();
		Tap(0.1f, -1.2f, 1.4f);
		// This second tap, 0.1 s after the first, comes while the cannon is reloading.
		Tap(0.2f, -1.2f, 1.4f);
		Assert.Equal(Color.grey, reloadButton.color);
		// The cannon is checked not ready near 2.42 s and ready again near 2.62 s of scene time.
		Example.Wait(2.2f);
		Assert.False(cannon.canon1Ready);
		Example.Wait(0.2f);
		Assert.True(cannon.canon1Ready);
		Assert.Equal(Color.green, reloadButton.color);

		cannon.shootReloadBoost();
		Tap(3f, -1.2f, 1.4f);
		Example.Wait(1.3f);
		Assert.True(cannon.canon1Ready);

		// By 24 s, more than 20 s have passed since the boost at about 2.6 s, so the reload takes
		// its full length again.
		Tap(24f, -1.2f, 1.4f);
		Example.Wait(2.2f);
		Assert.False(cannon.canon1Ready);
		Example.Wait(0.4f);
		Assert.True(cannon.canon1Ready);
	}

	[Fact]
	public void AUnitThatReachesItsTargetIsAMiss()
	{
		Example.Wait(13.9f);
		Assert.Equal(0, cannon.missedSubs);
		Example.Wait(0.2f);
		Assert.Equal(1, cannon.missedSubs);
		Assert.Equal("1", Shown("MissedSubs"));
	}

	[Fact]
	public void TheNeedlePingShowsAUnitThenFadesIt()
	{
		GameObject sub = GameObject.Find("Sub 1");
		// The needle's 1.5 radius and Sub 1's 0.2 meet once Sub 1 is within 1.7 of (-3, 0), which
		// is from x = -4.7 along its line.
		Example.Wait(3.2f);
		Assert.False(sub.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0f, sub.GetComponent<SpriteRenderer>().color.a);
		Example.Wait(0.2f);
		Assert.True(sub.GetComponent<AudioSource>().isPlaying);
		Assert.True(sub.GetComponent<SpriteRenderer>().color.a > 0.9f);
		Example.Wait(1.6f);
		Assert.Equal(0f, sub.GetComponent<SpriteRenderer>().color.a);
	}

	[Fact]
	public void EnemiesAndMinesRamTheShipAndASunkMineExplodes()
	{
		playerData ship = GameObject.Find("Ship").GetComponent<playerData>();
		Example.Wait(7.4f);
		Assert.Equal(90, ship.health);
		// Sub 1 rammed the ship and is back at its spawner's point.
		Assert.Equal(new Vector3(-6f, 0f, 0f), GameObject.Find("Sub 1").transform.position);
		Example.Wait(1.5f);
		Assert.Equal(80, ship.health);

		// Build clears the scene and the clock, so the ship must be looked up again; the old
		// reference belongs to the discarded scene.
		Example.Build();
		ship = GameObject.Find("Ship").GetComponent<playerData>();
		GameObject mineExplosion = Unit("Mine").mineExplosion;
		Tap(5.85f, 1.2f, 0.5f);
		Example.Wait(0.8f);
		Assert.True(Unit("Mine").dead);
		Assert.True(mineExplosion.active);
		Example.Wait(2.2f);
		Assert.False(mineExplosion.active);
		Assert.Equal(90, ship.health);
	}

	[Fact]
	public void WhenTheShipDiesEveryUnitGoesHomeAndStops()
	{
		Example.Wait(5f);
		// 100 damage takes health from 100 to 0, which marks the player dead.
		GameObject.Find("Ship").GetComponent<playerData>().dealDamage(100);
		Example.Wait(2f);
		foreach (string name in new[] { "Sub 1", "Sub 2", "Mine", "Creature" })
		{
			Assert.Equal(Unit(name).spawner.transform.position, GameObject.Find(name).transform.position);
			Assert.False(Unit(name).enabled);
		}
	}

	[Fact]
	public void TheVisionBoostShowsEveryUnitFor20Seconds()
	{
		playerData ship = GameObject.Find("Ship").GetComponent<playerData>();
		ship.visionBoost = true;
		Example.Wait(3.5f);
		foreach (string name in new[] { "Sub 1", "Sub 2", "Mine", "Creature" })
		{
			Assert.Equal(1f, GameObject.Find(name).GetComponent<SpriteRenderer>().color.a);
		}
		Assert.False(GameObject.Find("Sub 1").GetComponent<AudioSource>().isPlaying);
		Assert.True(ship.visionBoost);
		Example.Wait(17f);
		Assert.False(ship.visionBoost);
		Assert.False(Unit("Sub 1").isVisible);
	}

	[Fact]
	public void ResetUnitsRelaunchOnlyWhenTheNextWaveIsReady()
	{
		WaveControl waves = GameObject.Find("WaveTextObject").GetComponent<WaveControl>();
		Assert.Equal(3, waves.numberSubsCurrentAlive);
		Assert.Equal(4, waves.numberOfSubsSpawned);

		waves.nextWaveReady = false;
		Unit("Sub 2").stoppedSpawning = true;
		Example.Wait(7.4f);
		Assert.False(Unit("Sub 1").enabled);
		Assert.Equal(2, waves.numberSubsCurrentAlive);
		Assert.Equal(4, waves.numberOfSubsSpawned);

		waves.nextWaveReady = true;
		Example.Wait(0.2f);
		Assert.False(Unit("Sub 2").stoppedSpawning);
		Assert.Equal(new Vector3(-6f, -0.8f, 0f), GameObject.Find("Sub 2").transform.position);
		Assert.Equal(6, waves.numberOfSubsSpawned);
		Assert.Equal(2, waves.numberSubsCurrentAlive);
	}

	[Fact]
	public void TheScoreCountsUpInStepsAndSnapsDown()
	{
		Example.Wait(0.1f);
		// The score is set directly, without any hit. The label climbs toward a higher score in
		// steps but shows a lower one on the next frame.
		cannon.score = 1220;
		List<string> shown = new List<string>();
		for (int frame = 0; frame < 120; frame++)
		{
			Example.Wait(1f / 60f);
			if (shown.Count == 0 || shown[shown.Count - 1] != Shown("ScoreText"))
			{
				shown.Add(Shown("ScoreText"));
			}
		}
		Assert.Equal(new[] { "500", "1000", "1010", "1020" }, shown.GetRange(0, 4));
		Assert.Equal("1220", shown[shown.Count - 1]);

		cannon.score = 300;
		Example.Wait(1f / 60f);
		Assert.Equal("300", Shown("ScoreText"));
	}

	[Fact]
	public void AHitWhileThePopupShowsUsesTheSecondPopup()
	{
		cannon.shootReloadBoost();
		// The reload boost lets this second shot follow about 1 s after the first, so its hit
		// lands while the first popup still shows.
		Tap(5.7f, -1.2f, -1.1f);
		Tap(6.75f, -0.7f, 0.3f);
		Example.Wait(0.8f);
		Assert.True(Unit("Sub 1").dead);
		Assert.Equal(" 100", Shown("Hit Score 2"));
		Assert.Equal(200, cannon.score);
	}

	[Fact]
	public void TheExamplePlaysItsInputAndSkipsWhatItCannotRead()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Main's read loop stops once the four lines are used up. The line fire matches neither
		// command and prints the usage.
		Console.SetIn(new StringReader("wait 5.7\nfire\ntap -1.2 -0.4\nwait 4.5\n"));
		Example.Main();
		Console.SetOut(console);
		Assert.Contains("usage: tap X Y | wait SECONDS", output.ToString());
		// Worked: 5.7 s of waiting, one 1/60 s tap frame and 4.5 s more end near 10.217 s, which
		// F2 prints as 10.22.
		Assert.Contains("10.22 s: score '800'", output.ToString());
	}
}
