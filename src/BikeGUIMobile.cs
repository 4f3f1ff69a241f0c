/*
 * Draws the mobile race HUD from OnGUI and runs the countdown timer and the pause, finish and
 * game-over panels. Each frame it reads speed, gear, RPM and shift power from a BikeControlMobile
 * on the same object. The timer counts down from timeLimit, starting when the bike first exceeds
 * speed 1. Each pause is measured from secondOffset and added to accumulatedTime on resume, so it
 * is not charged. Finishing or running out of time switches into the paused state, whose panels
 * reload the scene or open the main menu after restoring the time scale.
 */
using System;
using System.Collections;
using UnityEngine;

public class BikeGUIMobile : MonoBehaviour
{
	[HideInInspector]
	public Rect accelRect;

	[HideInInspector]
	public Rect breakRect;

	[HideInInspector]
	public Rect shiftRect;

	[HideInInspector]
	public bool isPause;

	public float timeLimit = 300f;

	public Texture2D arrow;

	public Texture2D tachoMeter;

	public GUISkin TachometerSkin;

	public GUISkin defaultSkin;

	public GUIStyle accelStyle;

	public GUIStyle breakStyle;

	public GUIStyle nitroStyle;

	public GUIStyle pauseStyle;

	public Texture2D pauseImage;

	public Texture2D gameOverImage;

	public Texture2D completeImage;

	private int gear;

	private float needleAngle = -150f;

	private float secondOffset;

	private float pauseTime;

	private float accumulatedTime;

	private BikeControlMobile BikeScript;

	private Rect pauseRect;

	private float offSetTime;

	private float timeScale;

	private float totalTime;

	private float timeToCallAd;

	private float floatFactorPause = 1f;

	private int minutes;

	private int seconds;

	private int milliseconds;

	private bool gameStarted;

	private bool isGameOver;

	private bool adLoaded;

	public Texture2D shiftGUI;

	public Texture2D barShiftGUI;

	private void Start()
	{
		offSetTime = Time.time;
		// Touch zones are 150 pixels square in the bottom corners, with the shift zone above the
		// brake zone; they are public so other components can read them.
		accelRect = new Rect(Screen.width - 170, Screen.height - 200, 150f, 150f);
		breakRect = new Rect(20f, Screen.height - 200, 150f, 150f);
		shiftRect = new Rect(20f, Screen.height - 370, 150f, 150f);
		timeScale = Time.timeScale;
		// Shrinks the panel scale by 0.2 until the pause image fits the screen height: a 900-pixel
		// image on a 720-pixel screen stops at 0.8.
		while (pauseImage.height * floatFactorPause > Screen.height)
		{
			floatFactorPause -= 0.2f;
		}
		pauseRect = new Rect((Screen.width - pauseImage.width * floatFactorPause) * 0.5f, (Screen.height - pauseImage.height * floatFactorPause) * 0.5f, pauseImage.width * floatFactorPause, pauseImage.height * floatFactorPause);
		AdMobController.EndBanner();
	}

	private void OnGUI()
	{
		if (!LevelLoader.canPlay)
		{
			return;
		}
		if (BikeScript == null)
		{
			BikeScript = transform.GetComponent<BikeControlMobile>();
		}
		gear = BikeScript.currentGear;
		// RPM 3000 gives -25 degrees; the clamp keeps the needle between -180 and 90.
		needleAngle = BikeScript.motorRPM / 20f - 175f;
		needleAngle = Mathf.Clamp(needleAngle, -180f, 90f);
		GUI.color = new Color(1f, 1f, 1f, 0.5f);
		GUI.DrawTexture(new Rect(Screen.width - 350, 15f, 148f, 50f), shiftGUI);
		GUI.color = Color.white;
		// The bar width in pixels is powerShift itself.
		GUI.DrawTexture(new Rect(Screen.width - 314, 36f, BikeScript.powerShift, 25f), barShiftGUI);
		GUI.BeginGroup(new Rect(Screen.width - 260, -16f, 800f, 600f));
		GUI.Label(new Rect(16f, 16f, 250f, 250f), tachoMeter);
		Matrix4x4 matrix = GUI.matrix;
		Vector2 pivotPoint = new Vector2(141f, 141f);
		GUIUtility.RotateAroundPivot(needleAngle, pivotPoint);
		GUI.DrawTexture(new Rect(16f, 16f, 250f, 250f), arrow);
		GUI.matrix = matrix;
		GUI.skin = TachometerSkin;
		// Gear 0 while moving shows R; at speed 1 or below the label shows N.
		if (gear > 0 && BikeScript.speed > 1f)
		{
			GUI.color = Color.green;
			GUI.Label(new Rect(175f, 185f, 250f, 250f), gear.ToString());
		}
		else if (BikeScript.speed > 1f)
		{
			GUI.color = Color.red;
			GUI.Label(new Rect(175f, 185f, 250f, 250f), "R");
		}
		else
		{
			GUI.Label(new Rect(175f, 185f, 250f, 250f), "N");
		}
		GUI.skin.label.fontSize = 25;
		GUI.color = new Color(0f, 0f, 0f, 0.5f);
		// A half-transparent 000 is drawn first, under the yellow speed in the same rect.
		GUI.Label(new Rect(110f, 120f, 100f, 30f), "000");
		GUI.color = Color.yellow;
		GUI.Label(new Rect(110f, 120f, 100f, 30f), ((int)BikeScript.speed).ToString());
		GUI.skin.label.fontSize = 15;
		GUI.Label(new Rect(120f, 150f, 100f, 30f), "KM/H");
		GUI.EndGroup();
		GUI.skin = defaultSkin;
		GUI.color = Color.yellow;
		GUI.skin.label.fontSize = 40;
		if (isPause)
		{
			// While paused, pauseTime grows with Time.time and cancels it, so the shown value
			// stays frozen. With limit 300, a start at 10 and the time now 70 with no pauses, it
			// shows 04:00:000.
			GUI.Label(new Rect(20f, 20f, 500f, 50f), "Time: " + ((!gameStarted || isGameOver) ? "00:00:000" : FormatTime(timeLimit - Time.time + offSetTime + accumulatedTime + pauseTime)));
		}
		else
		{
			GUI.Label(new Rect(20f, 20f, 500f, 50f), "Time: " + ((!gameStarted || isGameOver) ? "00:00:000" : FormatTime(timeLimit - Time.time + offSetTime + accumulatedTime)));
		}
		GUI.skin.label.fontSize = 30;
		GUI.color = Color.white;
		// The return values of these repeat buttons are ignored here, so they only draw the
		// controls.
		GUI.RepeatButton(breakRect, string.Empty, breakStyle);
		GUI.RepeatButton(accelRect, string.Empty, accelStyle);
		GUI.RepeatButton(shiftRect, string.Empty, nitroStyle);
		if (isPause)
		{
			if (CheckpointControl.IsFinish)
			{
				GUI.BeginGroup(pauseRect);
				GUI.Box(new Rect(0f, 0f, pauseRect.width, pauseRect.height), completeImage);
				// Button rects are given in unscaled panel pixels and multiplied by
				// floatFactorPause so they track the scaled image.
				if (GUI.Button(new Rect(132f * floatFactorPause, 268f * floatFactorPause, 426f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					SetComplete();
					Application.LoadLevel(Application.loadedLevel);
				}
				if (GUI.Button(new Rect(132f * floatFactorPause, 507f * floatFactorPause, 426f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					SetComplete();
					Application.LoadLevel("Main_Menu");
				}
				GUI.EndGroup();
				pauseTime = Time.time - secondOffset;
			}
			else if (isGameOver)
			{
				GUI.BeginGroup(pauseRect);
				GUI.Box(new Rect(0f, 0f, pauseRect.width, pauseRect.height), gameOverImage);
				if (GUI.Button(new Rect(132f * floatFactorPause, 268f * floatFactorPause, 426f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					AudioListener.volume = MainMenu.playSound ? 1 : 0;
					StartCoroutine(DelayLoadLevel(Application.loadedLevelName));
				}
				if (GUI.Button(new Rect(132f * floatFactorPause, 507f * floatFactorPause, 426f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					StartCoroutine(DelayLoadLevel("Main_Menu"));
				}
				GUI.EndGroup();
			}
			else
			{
				GUI.BeginGroup(pauseRect);
				GUI.Box(new Rect(0f, 0f, pauseRect.width, pauseRect.height), pauseImage);
				if (GUI.Button(new Rect(140f * floatFactorPause, 210f * floatFactorPause, 412f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					isPause = false;
					adLoaded = false;
					// Adding the finished pause length keeps both the displayed time and the
					// time-out check from counting the pause.
					accumulatedTime += pauseTime;
					AudioListener.volume = MainMenu.playSound ? 1 : 0;
					Time.timeScale = timeScale;
				}
				if (GUI.Button(new Rect(140f * floatFactorPause, 375f * floatFactorPause, 412f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					Application.LoadLevel(Application.loadedLevel);
					StartCoroutine(DelayLoadLevel(Application.loadedLevelName));
				}
				if (GUI.Button(new Rect(140f * floatFactorPause, 550f * floatFactorPause, 412f * floatFactorPause, 110f * floatFactorPause), string.Empty))
				{
					AudioListener.volume = MainMenu.playSound ? 1 : 0;
					StartCoroutine(DelayLoadLevel("Main_Menu"));
				}
				GUI.EndGroup();
				pauseTime = Time.time - secondOffset;
				// The interstitial is requested once per pause, and only after the 0.75 seconds
				// set when pausing.
				if (!adLoaded && Time.time > timeToCallAd && AdMobController.CanLoadIntersitial)
				{
					adLoaded = true;
					AdMobController.PlaceAd();
				}
			}
		}
		else if (CheckpointControl.IsFinish)
		{
			// Finishing pauses the game so the next OnGUI pass shows the complete panel; totalTime
			// holds the run length since offSetTime.
			isPause = true;
			totalTime = Time.time - offSetTime;
			secondOffset = Time.time;
			pauseTime = 0f;
			AdMobController.PlaceAd();
		}
		else if (Time.time - offSetTime - accumulatedTime > timeLimit)
		{
			isPause = true;
			isGameOver = true;
			AudioListener.volume = 0f;
		}
		else if (GUI.Button(new Rect(20f, 80f, 150f, 150f), string.Empty, pauseStyle))
		{
			AudioListener.volume = 0f;
			isPause = true;
			timeToCallAd = Time.time + 0.75f;
			secondOffset = Time.time;
		}
		// The clock restarts when the bike first exceeds speed 1, so time before moving is not
		// counted.
		if (!gameStarted && BikeScript.speed > 1f)
		{
			gameStarted = true;
			offSetTime = Time.time;
		}
	}

	private string FormatTime(float timer)
	{
		// 125.5 gives minutes 2, seconds 5 and milliseconds 500, formatted as 02:05:500.
		minutes = (int)timer / 60;
		seconds = (int)timer % 60;
		milliseconds = (int)((timer - Mathf.Floor(timer)) * 1000f);
		return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
	}

	private void SetComplete()
	{
		string levelName = Application.loadedLevelName;
		// Stores a completion flag in PlayerPrefs for the island, mountain or highway scene; any
		// other scene name stores nothing.
		if (levelName.Equals("island"))
		{
			PlayerPrefs.SetInt("islandCompleted", 1);
		}
		else if (levelName.Equals("mountain"))
		{
			PlayerPrefs.SetInt("mountainCompleted", 1);
		}
		else if (levelName.Equals("highway"))
		{
			PlayerPrefs.SetInt("highwayCompleted", 1);
		}
	}

	private IEnumerator DelayLoadLevel(string levelName)
	{
		// WaitForSeconds runs on scaled time, so restoring the saved time scale first lets the
		// 0.1-second wait finish if the game had been slowed or stopped.
		Time.timeScale = timeScale;
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(levelName);
	}
}
