/*
 * Runs the player's cannon. A click within 1.9 units of this object fires a shot, and a chain of
 * iTween tweens and coroutines follows: the reticle shrinks onto the target, the explosion appears
 * there after a flight time scaled by distance, then it grows and fades. When the explosion
 * finishes, MoveOutWay starts the reload wait and turns the change in the points and scoreTemp
 * counters since impact into a popup and an addition to score. Boost and creature counters, which
 * this class only reads and clears, take priority over that popup. Update rolls the shown score
 * toward score, and two popup texts take turns so a second result can show while the first fades.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class playerShoot : MonoBehaviour
{
	public GameObject explosionImage1; // explosion sprite
	public GameObject explosionImage2; // explosion sprite
	public GameObject reloadTxtCountdown;
	public Text reloadText; // text to turn white as it reloads       
	/// <summary>
	/// The real total. The UI shows tempScore, which counts up toward this value in Update.
	/// </summary>
	public int score;
	public int missedSubs;
	public GameObject scoreText;
	public Text scoreValue;
	public GameObject missedSubsTextObject;
	Text missedSubsText;

	public int numberShots = 3;

	/// <summary>
	/// Restored from reloadTimeLengthRef on each shot. reloadTime then subtracts firingTime from
	/// it, so the wait after the explosion is shorter for longer shots.
	/// </summary>
	public float reloadTimeLength = 1.5f;
	/// <summary>
	/// Flight delay for the current shot, worked out in Update from firingTimeReference and
	/// distance.
	/// </summary>
	public float firingTime = 1f;
	public float explosionTime = 1.2f;
	/// <summary>
	/// Blocks firing from the click until reloadTime finishes.
	/// </summary>
	public bool canon1Ready = true;

	public Vector3 targetPosition;
	public Vector3 hitScorePosition;

	public GameObject playerFireButton;

	public bool timing;

	public float countdown;

	public GameObject reloadPanel;
	Image reloadPanelImage;

	public AudioSource firing;

	public GameObject targetReticule;
	public Transform ScreenCorrect;

	public float firingTimeReference = 1f;
	public float reloadTimeLengthRef = 1.25f;

	public GameObject reloadButton;
	public Image reloadImage;

	Color colorRed = Color.red;
	Color colorGreen = Color.green;

	/// <summary>
	/// True when popup 1 is free. scaleScoreText clears it, and scoreFadeWait sets it again about
	/// 1.4 s later.
	/// </summary>
	public bool hitScore1ready = true;

	public float scoreCountInterval = 0.05f;
	/// <summary>
	/// scoreTemp is snapshotted at impact (Ref1) and after the blast (Ref2). The difference is the
	/// base points for the popup.
	/// </summary>
	public int playerScoreRef1;
	public int playerScoreRef2;
	/// <summary>
	/// Count of points gained between impact and the end of the blast, taken from the points
	/// counter.
	/// </summary>
	public int hitPerShot;
	public int multiplier;

	public GameObject hitScore;
	public Text hitScoreText;

	public GameObject hitScore2;
	public Text hitScoreText2;

	public GameObject hitScoreParObj;
	public GameObject hitScoreParObj2;

	/// <summary>
	/// points and scoreTemp are only read in this class, never written.
	/// </summary>
	public int points;
	public int scoreTemp;
	public int pointsRef1;
	public int pointsRef2;
	public Color invisible;
	public Color normalHit;
	public int displayScore;
	public int creatureHit;

	public int healthBoostHit;
	public int sonarSpeedBoostHit;
	public int visionBoostHit;
	public int reloadBoostHit;
	public int nukeBoostHit;
	/// <summary>
	/// The value currently shown in scoreValue.
	/// </summary>
	int tempScore;
	public float timer;

	/// <summary>
	/// Start uses GameObject.Find, which returns null when no object has that name, so a renamed UI
	/// object makes the following GetComponent call throw.
	/// </summary>
	void Start()
	{
		hitScoreParObj = GameObject.Find("Hit Score Object");
		hitScore = GameObject.Find("Hit Score");
		hitScoreText = hitScore.GetComponent<Text>();

		hitScoreParObj2 = GameObject.Find("Hit Score Object 2");
		hitScore2 = GameObject.Find("Hit Score 2");
		hitScoreText2 = hitScore2.GetComponent<Text>();

		explosionImage1 = GameObject.Find("ExplosionDepthCharge");

		targetReticule = GameObject.Find("TargetReticule");

		playerFireButton = GameObject.Find("Player Fire Button");

		missedSubsTextObject = GameObject.Find("MissedSubs");
		missedSubsText = missedSubsTextObject.GetComponent<Text>();

		scoreText = GameObject.Find("ScoreText");
		scoreValue = scoreText.GetComponent<Text>();

		reloadTxtCountdown = GameObject.Find("RELOAD COUNTDOWN");
		reloadText = reloadTxtCountdown.GetComponent<Text>();


		reloadButton = GameObject.Find("Reload Button");
		reloadImage = reloadButton.GetComponent<Image>();
		// Zero-length tweens hide the explosion and shrink it before the first shot.
		iTween.FadeTo(explosionImage1, 0.0f, 0.001f);
		iTween.ScaleTo(explosionImage1, new Vector3(0.25f, 0.25f, 0.25f), 0.001f);
		reloadImage.color = colorGreen;
		hitScoreText.enabled = false;
		scoreValue.text = "0";
	}

	void Update()
	{
		timer += Time.deltaTime;


		// Example: with score 1200 and tempScore 0, one 500 step reaches 500 (the first branch
		// needs tempScore < 500). Then 70 steps of 10 follow, each at least 0.05 s apart.
		if (tempScore < score - 700 && timer > scoreCountInterval)
		{
			tempScore += 500;
			scoreValue.text = tempScore.ToString();
			timer = 0f;
		}
		else if (tempScore < score && timer > scoreCountInterval)
		{
			tempScore += 10;
			scoreValue.text = tempScore.ToString();
			timer = 0f;
		}

		// A +10 step can overshoot a score that is not a multiple of 10, and a penalty can drop
		// score below tempScore. Either way the exact score is shown, but tempScore is not
		// lowered.
		if (tempScore > score)
		{
			scoreValue.text = score.ToString();
			timer = 0f;
		}



		if (Input.GetButtonDown("Fire1") && canon1Ready == true)
		{
			// The mouse position has z 0, so this gives a point on the camera's near plane, which
			// is why z is zeroed below.
			targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);


			hitScorePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			hitScorePosition.z = 0;


			Debug.Log(targetPosition + " " + hitScorePosition);
			// targetPosition is flattened only after the log, so the log shows the camera-plane
			// depth in targetPosition next to the flattened hitScorePosition.
			targetPosition.z = 0;

			float distance = Vector3.Distance(transform.position, targetPosition);
			// Clicks farther than 1.9 units are ignored completely: no shot and no reload.
			if (distance < 1.9)
			{
				// Restoring the reference values here lets a boost change, or its expiry, take
				// effect on this shot.
				firingTime = firingTimeReference;
				reloadTimeLength = reloadTimeLengthRef;

				canon1Ready = false;
				reloadText.text = "RELOADING";
				firing.Play();
				reloadText.color = Color.white;
				reloadImage.color = Color.grey;

				// Example: with a reference of 1 and a distance of 1.5, the flight is 0.75 s. Any
				// accepted shot flies less than 0.95 s.
				firingTime = firingTime * (0.5f * distance);

				StartCoroutine(FiringTime());

				// The fill runs from 0 to 1 over reloadTimeLength plus firingTimeReference (2.25 s
				// by default) and then turns the button green. Its timing is separate from
				// canon1Ready.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", (reloadTimeLength + firingTimeReference), "onupdatetarget", gameObject, "onupdate", "updateFromValue", "onupdateparams", "reloadFill", "oncompletetarget", gameObject, "oncomplete", "makeReloadButtonGreen", "easetype", iTween.EaseType.easeInOutQuad));

				iTween.ScaleTo(explosionImage1, new Vector3(0.25f, 0.25f, 0.25f), 0.001f);

				// The reticle jumps to the target and shrinks during the flight. moveTargetRet
				// then parks it.
				targetReticule.transform.position = targetPosition;

				iTween.ScaleTo(targetReticule, iTween.Hash("delay", 0.0f, "scale", new Vector3(0.16f, 0.16f, 0.16f), "time", firingTime,
					"easetype", iTween.EaseType.easeInOutQuad,
					"oncompletetarget", gameObject,
					"oncomplete", "moveTargetRet"));

				// At impact the explosion snaps to alpha 0.8, and FadeOut fades it over
				// explosionTime.
				iTween.FadeTo(explosionImage1, iTween.Hash("delay", firingTime, "a", 0.8f, "time", 0.001f,
					"easetype", iTween.EaseType.linear,
					"oncompletetarget", gameObject,
					"oncomplete", "FadeOut"));

				// This scale chain drives the rest of the shot. ScaleUp grows the blast, then
				// MoveOutWay does the scoring and starts the reload.
				iTween.ScaleTo(explosionImage1, iTween.Hash("delay", firingTime, "scale", new Vector3(0.1f, 0.1f, 0.1f), "time", 0.001f,
					"oncompletetarget", gameObject,
					"oncomplete", "ScaleUp"));


			}

		}




	}
	public void updateFromValue(float reloadFill)
	{
		reloadImage.fillAmount = reloadFill;
	}
	public void makeReloadButtonGreen()
	{
		reloadImage.color = colorGreen;
	}

	public void FadeOut()
	{
		iTween.FadeTo(explosionImage1, iTween.Hash("a", 0.0f, "time", explosionTime, "easetype", iTween.EaseType.linear));
	}

	public void ScaleUp()
	{
		iTween.ScaleTo(explosionImage1, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", explosionTime,
			"oncompletetarget", gameObject,
			"oncomplete", "MoveOutWay"));
	}

	public void MoveOutWay() // moves image off screen
	{
		explosionImage1.transform.position = new Vector3(5f, 10.5f, 0f);

		reloadText.color = Color.white;
		reloadText.text = "RELOADING";

		StartCoroutine(reloadTime());


		// Compares against the snapshot FiringTime took at impact, so only gains during the blast
		// count.
		playerScoreRef2 = scoreTemp;
		pointsRef2 = points;
		hitPerShot = pointsRef2 - pointsRef1;

		// Only the first matching case runs, in this order: creature penalty, the five boosts,
		// then points. Points gained during the same blast are not added when a creature or boost
		// case runs. These cases always use popup 1.
		if(creatureHit >= 1)
		{
			hitScoreText.enabled = true;
			displayScore = -200;
			hitScoreText.text = " " + displayScore.ToString();
			hitScoreText.enabled = false;
			hitScoreText.color = Color.red;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			score += displayScore;
			creatureHit = 0;
			scaleScoreText();
		}
		else if (reloadBoostHit >= 1)
		{
			hitScoreText.enabled = true;
			hitScoreText.text = "FIRING\nBOOST";
			hitScoreText.enabled = false;
			hitScoreText.color = Color.yellow;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			reloadBoostHit = 0;
			scaleScoreText();
		}
		else if (sonarSpeedBoostHit >= 1)
		{
			hitScoreText.enabled = true;
			hitScoreText.text = "SONAR\nBOOST";
			hitScoreText.enabled = false;
			hitScoreText.color = Color.yellow;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			sonarSpeedBoostHit = 0;
			scaleScoreText();
		}
		else if (visionBoostHit >= 1)
		{
			hitScoreText.enabled = true;
			hitScoreText.text = "FULL\nVISION";
			hitScoreText.enabled = false;
			hitScoreText.color = Color.yellow;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			visionBoostHit = 0;
			scaleScoreText();
		}
		else if (healthBoostHit >= 1)
		{
			hitScoreText.enabled = true;
			hitScoreText.text = "+ HEALTH";
			hitScoreText.enabled = false;
			hitScoreText.color = Color.yellow;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			healthBoostHit = 0;
			scaleScoreText();
		}
		else if(nukeBoostHit >= 1)
		{
			hitScoreText.enabled = true;
			hitScoreText.text = "NUKE!";
			hitScoreText.enabled = false;
			hitScoreText.color = Color.yellow;
			hitScoreParObj.transform.position = hitScorePosition;
			hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			hitScoreText.enabled = true;
			nukeBoostHit = 0;
			scaleScoreText();
		}
		else if (hitPerShot >= 1 && hitPerShot != 0)
		{
			hitScoreText.enabled = true;

			if (hitScore1ready == true)
			{
				hitScoreText.enabled = false;
				hitScoreText.color = normalHit;
				hitScoreParObj.transform.position = hitScorePosition;

				displayScore = (playerScoreRef2 - playerScoreRef1);


				if (hitPerShot == 1)
				{
					score += displayScore;
					hitScoreText.enabled = true;
					hitScoreText.text = " " + displayScore.ToString();
					hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					scaleScoreText();
				}

				if (hitPerShot >= 2)
				{
					// Example: 3 hits with 150 base points gives multiplier 6, adds 900 and shows
					// "Multi! x3!".
					multiplier = 2 * hitPerShot;
					displayScore = (playerScoreRef2 - playerScoreRef1) * multiplier;
					score += displayScore;
					
					hitScoreText.enabled = true;
					hitScoreText.text = "Multi! x" + (multiplier / 2) + "!\n " + displayScore.ToString();
					hitScoreParObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					scaleScoreText();
				}


			}
			else //!hitScore1ready
			{
				hitScoreParObj2.transform.position = hitScorePosition;
				playerScoreRef2 = scoreTemp;
				pointsRef2 = points;
				hitPerShot = pointsRef2 - pointsRef1;
				hitScoreText2.color = normalHit;
				

				if (hitPerShot == 1)
				{
					displayScore = (playerScoreRef2 - playerScoreRef1);
					score += displayScore;
					hitScoreText2.enabled = true;
					hitScoreText2.text = " " + displayScore.ToString();
					hitScoreParObj2.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					scaleScoreText2();
				}

				if (hitPerShot >= 2)
				{
					multiplier = 2 * hitPerShot;
					displayScore = (playerScoreRef2 - playerScoreRef1) * multiplier;
					score += displayScore;
					hitScoreText2.enabled = true;
					hitScoreText2.text = "Multi! x" + (multiplier / 2) + "!\n " + displayScore.ToString();
					hitScoreParObj2.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					
					scaleScoreText2();
				}


			}
		}



	}

	public void moveTargetRet() //moves target reticle off screen
	{
		// Resets the reticle to 0.3 and parks it off screen, ready for the next shot.
		iTween.ScaleTo(targetReticule, new Vector3(0.3f, 0.3f, 0.3f), 0.001f);
		targetReticule.transform.position = new Vector3(6f, 12.5f, 0f);
	}

	IEnumerator reloadTime() // the time it takes to reload
	{
		// Example with the defaults: 1.25 minus a 0.75 s flight leaves a 0.5 s wait. Firing
		// reopens about explosionTime plus reloadTimeLengthRef after the click, and the wait is
		// floored at 0.
		reloadTimeLength -= firingTime;

		if (reloadTimeLength <= 0f)
		{
			reloadTimeLength = 0f;
		}

		yield return new WaitForSeconds(reloadTimeLength);
		canon1Ready = true;
	}

	/// <summary>
	/// Grows popup 1 over 0.7 s, then fades it. It also clears every boost counter, not only the
	/// one shown.
	/// </summary>
	public void scaleScoreText()
	{
		iTween.ScaleTo(hitScoreParObj, iTween.Hash("delay", 0.0f, "scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.7f,
			"easetype", iTween.EaseType.easeOutCirc,
			"oncompletetarget", gameObject,
			"oncomplete", "fadeScoreText"));
		hitScore1ready = false;
		reloadBoostHit = 0;
		nukeBoostHit = 0;
		sonarSpeedBoostHit = 0;
		visionBoostHit = 0;
		healthBoostHit = 0;
	}

	public void scaleScoreText2()
	{
		iTween.ScaleTo(hitScoreParObj2, iTween.Hash("delay", 0.0f, "scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.7f,
			"easetype", iTween.EaseType.easeOutCirc,
			"oncompletetarget", gameObject,
			"oncomplete", "fadeScoreText2"));
	}

	public void fadeScoreText()
	{
		// CrossFadeColor works on the CanvasRenderer with alpha included. scoreFadeWait waits the
		// same 0.7 s before it frees popup 1.
		hitScoreText.CrossFadeColor(invisible, 0.7f, false, true);
		StartCoroutine(scoreFadeWait());
	}

	public void fadeScoreText2()
	{
		hitScoreText2.CrossFadeColor(invisible, 0.7f, false, true);
		StartCoroutine(scoreFadeWait2());
	}

	IEnumerator scoreFadeWait()
	{
		yield return new WaitForSeconds(0.7f);
		hitScore1ready = true;
		turnOffText();
	}

	IEnumerator scoreFadeWait2()
	{
		yield return new WaitForSeconds(0.7f);

		turnOffText2();
	}

	/// <summary>
	/// Resets colour and text and hides the popup so the next result starts clean.
	/// </summary>
	public void turnOffText()
	{
		hitScoreText.color = normalHit;
		hitScoreText.text = string.Empty;
		hitScoreText.enabled = false;
	}

	public void turnOffText2()
	{
		hitScoreText2.color = normalHit;
		hitScoreText2.text = string.Empty;
		hitScoreText2.enabled = false;
	}

	/// <summary>
	/// Runs at impact. It snapshots the counters and moves the explosion, which MoveOutWay had
	/// parked off screen, onto the target.
	/// </summary>
	IEnumerator FiringTime()
	{
		yield return new WaitForSeconds(firingTime);
		GetComponent<AudioSource>().Play();
		playerScoreRef1 = scoreTemp;
		pointsRef1 = points;
		explosionImage1.transform.position = targetPosition;

	}

	/// <summary>
	/// With the references at 0.5, a shot at distance 1.5 flies 0.375 s and the reload reference
	/// drops to 0.5 s.
	/// </summary>
	public void shootReloadBoost()
	{
		// The boost also shortens explosionTime; the cooldown restores it with the other two.
		reloadTimeLengthRef = 0.5f;
		firingTimeReference = 0.5f;
		explosionTime = 0.5f;

		// A new boost restarts the 20 s, so an earlier boost's cooldown does not end it early.
		StopCoroutine("reloadBoostCooldown");
		StartCoroutine("reloadBoostCooldown");
	}

	IEnumerator reloadBoostCooldown()
	{
		// After 20 s the flight and reload references and the blast time return to their
		// defaults; the next shot picks them up.
		yield return new WaitForSeconds(20f);
		reloadTimeLengthRef = 1.25f;
		firingTimeReference = 1f;
		explosionTime = 1.2f;
	}
}
