/*
 * Moves one hidden enemy, mine or creature from a spawner point to a target in a straight line
 * using iTween, revealing it by fading, and resets it after a hit, a miss or a collision with the
 * player. On enable it finds the shared scene objects by name, counts itself in the wave
 * controller and starts its first crossing after a random delay. iTween oncomplete callbacks chain
 * the steps: FadeOutDie leads to ResetPosition, missedSub leads to ResetPosition, and
 * ResetPosition either relaunches through beginRoaming when the next wave is ready or disables
 * this script. When the player dies, Update returns the object to the spawner and disables the
 * script.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class submarineScript: MonoBehaviour 
{

	public submarineScript thisSubScript;
	public float subSpeed = 1f;
	public Transform target;
	public bool dead;
	public float startDeley = 1f;
	public int health = 100;
	public int score;
	public int sunkScore = 100;
	public int damage = 10;
	public float startDelayLower = .2f;
	public float startDelayUpper = 4f;
	private Vector3 v_diff;
	private float atan2;
	public SpriteRenderer renderer;
	public GameObject playerFireButton;
	public playerShoot playerShootScript;
	public GameObject spawner;
	public int subsMissed;
	public GameObject missedSubsTextObject;
	private Text missedSubsText;
	public bool currentactive;
	public GameObject WaveTextObject;
	public WaveControl waveControlScript;
	public bool stoppedSpawning;
	public GameObject Ship;
	public playerData playerDataScript;
	public Color objColor;
	public bool isVisible;
	public ParticleSystem explosionsParticle;
	public GameObject mineExplosion;
	public bool thisSubLevelReset;

	private void OnEnable()   
	{
		// Held so that Update and ResetPosition can disable this component, which also stops
		// Update.
		thisSubScript = GetComponent<submarineScript>();

		// The particle system is fetched only for tags other than Good Creature, and
		// OnTriggerEnter2D reads it only behind the same tag check.
		if(this.gameObject.tag != "Good Creature")
		{
			explosionsParticle = gameObject.GetComponent<ParticleSystem>();
		}

		Ship = GameObject.Find("Ship");
		playerDataScript = Ship.GetComponent<playerData>();
		WaveTextObject = GameObject.Find("WaveTextObject");
		waveControlScript = WaveTextObject.GetComponent<WaveControl>();

		missedSubsTextObject = GameObject.Find("MissedSubs");
		missedSubsText = missedSubsTextObject.GetComponent<Text>();

		playerFireButton = GameObject.Find("Player Fire Button");
		playerShootScript = playerFireButton.GetComponent<playerShoot>();
		renderer = gameObject.GetComponent<SpriteRenderer>();
		// Random float between startDelayLower and startDelayUpper, which is 0.2 to 4 seconds with
		// the defaults.
		startDeley = Random.Range(startDelayLower, startDelayUpper);

		// Starts fully transparent, so it stays hidden until a needle hit or a vision boost shows
		// it.
		iTween.FadeTo(gameObject, 0, .0001f);

		StartCoroutine(initialMoveWaitTime());



		// The alive count leaves out Good Creature, while the spawned count below includes every
		// tag.
		if(this.gameObject.tag != "Good Creature")
		{
			waveControlScript.numberSubsCurrentAlive++;
		}

		waveControlScript.numberOfSubsSpawned++;

		if(gameObject.tag == "Enemy Mine")
		{
			mineExplosion = transform.Find("Mine Explosion").gameObject;
			mineExplosion.active = false;
		}

		thisSubLevelReset = false;

		dead = false;
	}

	void Update()
	{
		// While the player is dead, this returns the object to the spawner and disables the
		// script, so this branch runs on a single frame.
		if(playerDataScript.playerIsDead)
		{
			thisSubLevelReset = true;
			iTween.Stop (gameObject);
			gameObject.transform.position = spawner.transform.position;

			thisSubScript.enabled = false;
		}

		if(stoppedSpawning && waveControlScript.nextWaveReady)
		{
			beginRoaming();
		}

		// isVisible stops the reveal and timer from starting again on every frame of the same
		// boost.
		if(playerDataScript.visionBoost && !isVisible && !dead)
		{
			isVisible = true;
			iTween.FadeTo(gameObject, iTween.Hash("a", 1f, "time", .001f, "easetype", iTween.EaseType.linear));
			StartCoroutine(visionTimer());
		}	
	}
	
	void OnTriggerEnter2D(Collider2D coll) 
	{
		// A needle hit makes a hidden object flash fully visible, then FadeOut hides it again over
		// subFadeTime.
		if(coll.gameObject.tag == "Needle" && !dead && !isVisible)
		{
			GetComponent<AudioSource>().Play();
			iTween.FadeTo(gameObject, iTween.Hash("a", 1f, "time", .001f, "easetype", iTween.EaseType.linear, "oncomplete", "FadeOut"));
		}

		if(coll.gameObject.tag == "Explosion" || coll.gameObject.tag == "Enemy Mine")
		{
			if(!dead)
			{
				if(gameObject.tag == "Enemy Mine")
				{
					mineExplosion.active = true;
					iTween.FadeTo(mineExplosion, iTween.Hash("a", .8f, "time", .001f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "MineExplodeFadeOut"));
					iTween.ScaleFrom(mineExplosion, iTween.Hash("delay", 0f, "scale", new Vector3(.13f, .13f, .13f), "time", 1.5f, "oncompletetarget", gameObject, "oncomplete", "turnOffMineExplosion")); 
				}



				// Together with points++ below, a Good Creature leaves points unchanged but still
				// adds sunkScore and counts a creatureHit.
				if(gameObject.tag == "Good Creature")
				{
					playerShootScript.creatureHit++;
					playerShootScript.points--;
				}

				if(gameObject.tag != "Good Creature" && !explosionsParticle.isPlaying)
				{
					explosionsParticle.Play();
				}

				// Set before the tweens so that further triggers during the 2 second fade-out are
				// ignored.
				dead = true;

				playerShootScript.points++;
				playerShootScript.scoreTemp += sunkScore;

				renderer.color = Color.red;
				iTween.FadeTo(gameObject, iTween.Hash("a", 1f, "time", .001f, "easetype", iTween.EaseType.linear, "oncomplete", "FadeOutDie"));
				// Moves toward its own current position, so the object stays where it was hit.
				iTween.MoveTo(gameObject, iTween.Hash("position", gameObject, "speed", subSpeed, "easeType", iTween.EaseType.linear));
			}
		}

		if(coll.gameObject.tag == "Player" && !dead)
		{
			if(gameObject.tag == "Enemy" ||  gameObject.tag == "Enemy Mine")
			{
				playerDataScript.dealDamage(damage);
				// Stays in place, then ResetPosition sends it back to the spawner once the move
				// completes.
				iTween.MoveTo(gameObject, iTween.Hash("position", gameObject, "speed", subSpeed, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "ResetPosition"));
				Debug.Log("HIT");
			}
		}
	}

	public void MineExplodeFadeOut()
	{
		iTween.FadeTo(mineExplosion, iTween.Hash("a", 0f, "time", .7f, "easetype", iTween.EaseType.linear));
	}

	private void FadeOut()
	{
		iTween.FadeTo(gameObject, 0, waveControlScript.subFadeTime);
	}

	private void FadeOutDie()
	{
		iTween.FadeTo(gameObject, iTween.Hash("a", 0f, "time", 2f, "easetype", iTween.EaseType.linear, "oncomplete", "ResetPosition"));

	}

	public void turnOffMineExplosion()
	{
		mineExplosion.active = false;
	}

	private void ResetPosition()
	{
		gameObject.transform.position = spawner.transform.position;

		// On relaunch the dead flag clears and a new crossing starts. Otherwise the alive count
		// goes down to match the increment in OnEnable, the hit colour is undone and the script
		// turns off.
		if(waveControlScript.nextWaveReady)
		{
			dead = false;
			beginRoaming();
		}
		else 
		{
			if(this.gameObject.tag != "Good Creature")
			{
				waveControlScript.numberSubsCurrentAlive--;
			}
			renderer.color = objColor;
			iTween.Stop(gameObject);
			thisSubScript.enabled = false;
		}
	}

	public void beginRoaming()
	{
		stoppedSpawning = false;

		// Each relaunch counts as another spawn in the wave controller.
		waveControlScript.numberOfSubsSpawned++;

		startDeley = Random.Range(startDelayLower, startDelayUpper);
		dead = false;
		renderer.color = objColor;
		gameObject.transform.position = spawner.transform.position;
		v_diff = target.position - transform.position;
		// The angle points the local x axis at the target. For example, a target straight above
		// gives atan2(5, 0) = π/2, which is 90 degrees.
		atan2 =  Mathf.Atan2(v_diff.y, v_diff.x);
		transform.rotation = Quaternion.Euler(0,0,atan2 * Mathf.Rad2Deg);

		// Waits startDeley, then moves linearly at subSpeed units per second. Arriving at the
		// target calls missedSub.
		iTween.MoveTo(gameObject, iTween.Hash("position", target.position, "delay", startDeley, "speed", subSpeed, "easeType", iTween.EaseType.linear, "oncomplete", "missedSub"));


		// Stays visible if a vision boost is still running.
		if(isVisible)
		{
			iTween.FadeTo(gameObject, iTween.Hash("a", 1f, "time", .001f, "easetype", iTween.EaseType.linear));
		}
	}

	public void missedSub()
	{
		playerShootScript.missedSubs++;
		missedSubsText.text = playerShootScript.missedSubs.ToString();	
		ResetPosition();
	} 

	public void visionBoostTime()
	{
		playerDataScript.visionBoost = false;
	}

	private IEnumerator visionTimer()
	{
		// A vision boost lasts 20 seconds from the first frame it is seen.
		yield return new WaitForSeconds(20f);
		playerDataScript.visionBoost = false;
		isVisible = false;
	}

	private IEnumerator initialMoveWaitTime()
	{
		// The same startDeley is also passed as the MoveTo delay, so the first crossing waits
		// twice as long: 1.5 becomes 3 seconds.
		yield return new WaitForSeconds(startDeley);
		gameObject.transform.position = spawner.transform.position;
		v_diff = target.position - transform.position;
		atan2 =  Mathf.Atan2(v_diff.y, v_diff.x);
		transform.rotation = Quaternion.Euler(0,0,atan2 * Mathf.Rad2Deg);
		
		iTween.MoveTo(gameObject, iTween.Hash("position", target.position, "delay", startDeley, "speed", subSpeed, "easeType", iTween.EaseType.linear, "oncomplete", "missedSub"));
	}

	public void resetLevelPosition()
	{
		StartCoroutine(waitForAllSubsToReturn());
	}

	private IEnumerator waitForAllSubsToReturn()
	{
		yield return new WaitForSeconds(.1f);
	}
}
