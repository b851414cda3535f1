/*
 * Runs the pre-race countdown, times the race, and draws the pause and finish GUI. Start finds the
 * car tagged "Car", launches the GameStart coroutine and picks the PlayerPrefs key for that car's
 * best time. When the countdown ends, GameStart sets start and turns on CanGO in the car's
 * Drivetrain. Update adds frame time while start is true and the static isFinished is false. OnGUI
 * reads isFinished, OnMenu and the visibility flags to draw the menu, record entry and navigation
 * buttons, and may send a new best time through postScore.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class Timer : MonoBehaviour
{
	public float pastTime;

	/// <summary>
	/// Static, so it stays set until TO MENU or PLAY AGAIN clears it before loading a scene.
	/// </summary>
	[System.NonSerialized]
	public static bool isFinished;

	public GUIText guiTime;

	public GUIText highScore;

	public GUISkin customSkin;

	public bool showMoreGui;

	public bool isVisible = true;

	public bool showTextField = true;

	public bool labelEnable = true;

	public bool start;

	public bool OnMenu;

	public bool Scoreboard;

	public Transform CheckpointLast;

	public GameObject CheckPointEnd;

	public GUIText guiCountDown;

	public int countMax;

	private int countDown;

	private string secretKey = "YOUR_SECRET_KEY";

	public string addScoreUrl = "http://scores.example/public/cars/addscore.php?";

	public GameObject CarObj;

	/// <summary>
	/// Key for this car's best time; it keeps its initial value if the car's name matches none of
	/// the three clone names.
	/// </summary>
	private string PrefCar = "Hyra";

	public virtual void Start()
	{
		CarObj = GameObject.FindWithTag("Car");

		guiCountDown.enabled = true;
		StartCoroutine(GameStart());

		if (CarObj.name == "Hyra(Clone)")
			PrefCar = "Hyra";

		if (CarObj.name == "Onda(Clone)")
			PrefCar = "Onda";

		if (CarObj.name == "Pem(Clone)")
			PrefCar = "Pem";

		highScore.text = "Personal Best: " + PlayerPrefs.GetFloat(PrefCar);
	}

	public virtual IEnumerator GameStart()
	{
		// For example, countMax 3 shows 3, 2 and 1 for a second each, then GO! for one more
		// second, so the car is released after four seconds.
		countDown = countMax;
		while (countDown > 0)
		{
			guiCountDown.text = countDown.ToString();
			yield return new WaitForSeconds(1);
			countDown--;
		}

		guiCountDown.text = "GO!";
		yield return new WaitForSeconds(1);
		guiCountDown.enabled = false;
		start = true;

		GameObject car = GameObject.FindWithTag("Car");
		Component drivingScript = car.GetComponent("Drivetrain");

		// Drivetrain is looked up by name and CanGO is set through the Boo runtime, so no direct
		// type reference is needed.
		RuntimeServices.SetProperty(drivingScript, "CanGO", true);
	}

	public virtual void OnTriggerEnter(Collider trigger)
	{
		// The race finishes only once the last checkpoint is tagged "Checked"; entering this
		// trigger earlier does nothing.
		if (CheckpointLast.tag == "Checked")
		{
			isFinished = true;
			OnMenu = false;
		}
	}

	public virtual void Update()
	{
		// The clock stops while the game is paused (start is false) and after finishing.
		if (!isFinished && start)
			pastTime += Time.deltaTime;

		guiTime.text = "Time elapsed\n" + pastTime;
	}

	public virtual void Awake()
	{
	}

	public virtual void OnGUI()
	{
		GUI.skin = customSkin;

		// Setting timeScale to 0 makes deltaTime zero, and clearing start also stops the race
		// clock.
		if (!OnMenu && GUI.Button(new Rect(Screen.width / 2 - 50, 0, 300, 30), "Menu", "MenuButton"))
		{
			OnMenu = !OnMenu;
			start = false;
			showMoreGui = true;

			isVisible = false;
			labelEnable = false;

			Time.timeScale = 0;
			AudioListener.pause = true;
		}

		if (isFinished || OnMenu)
		{
			// Used when no best time is stored for this car.
			float oldPlayerScore = 9999.99f;
			string name = "Player";

			if (PlayerPrefs.HasKey(PrefCar))
				oldPlayerScore = PlayerPrefs.GetFloat(PrefCar);

			if (PlayerPrefs.HasKey("PlayerName"))
				name = PlayerPrefs.GetString("PlayerName");

			if (!OnMenu && isFinished && !Scoreboard)
			{

				// A stored 0 means no time yet, so a first finish always counts as a record; the
				// time is rewritten on every OnGUI pass while this holds.
				if (pastTime <= PlayerPrefs.GetFloat(PrefCar) && !OnMenu || PlayerPrefs.GetFloat(PrefCar) == 0)
				{	
					PlayerPrefs.SetFloat(PrefCar, pastTime);

					if (labelEnable)
					{
						GUI.Label(new Rect(Screen.width / 2 - 500, Screen.height / 2 - 100, 1000, 50), "New record! You completed the race in " + pastTime + " seconds.");
						GUI.Label(new Rect(Screen.width / 2 - 500, Screen.height / 2 - 80, 1000, 50), "Please enter your name below:");
					}

					if (showTextField)
					{
						// The name is limited to 10 characters and saved on each pass, so OK uses
						// the latest entry.
						name = GUI.TextField(new Rect(Screen.width / 2 - 90, Screen.height - 330, 200, 30), name, 10);
						PlayerPrefs.SetString("PlayerName", name);

						if (Event.current.keyCode == KeyCode.Return)
							showTextField = false;

					}

				}
				else
				{
					if (labelEnable)
						GUI.Label(new Rect(Screen.width / 2 - 500, Screen.height / 2 - 50, 1000, 50), "You completed the race in  " + pastTime + "  seconds!");
				}

				if (isVisible && GUI.Button(new Rect(Screen.width / 2 - 130, Screen.height - 300, 300, 40), "OK"))
				{
					// After the save above, pastTime equals the stored best, so a score is posted
					// only when a record was set.
					if (pastTime <= PlayerPrefs.GetFloat(PrefCar))
						StartCoroutine(postScore(CarObj.name, name, PlayerPrefs.GetFloat(PrefCar)));

					showMoreGui = true;
					isVisible = false;
					labelEnable = false;
				}
			}

			if (showMoreGui)
			{
				showTextField = false;

				if (OnMenu && GUI.Button(new Rect(Screen.width / 2 - 130, 160, 300, 40), "RETURN"))
				{
					// A menu opened during the countdown leaves pastTime at 0; GameStart then sets
					// start itself once it resumes.
					if (pastTime > 0)
						start = true;
					OnMenu = !OnMenu;
					showMoreGui = false;
					isVisible = true;
					labelEnable = true;
					showTextField = true;

					Time.timeScale = 1;
					AudioListener.pause = false;
				}

				if (GUI.Button(new Rect(Screen.width / 2 - 130, 220, 300, 40), "TO MENU"))
				{
					// timeScale and audio pause are global, so they are restored before loading or
					// the next scene would stay frozen.
					isFinished = false;
					Time.timeScale = 1;
					AudioListener.pause = false;
					Application.LoadLevel(7);
				}

				if (GUI.Button(new Rect(Screen.width / 2 - 130, 260, 300, 40), "PLAY AGAIN"))
				{
					isFinished = false;
					Time.timeScale = 1;
					AudioListener.pause = false;
					Application.LoadLevel(Application.loadedLevel);
				}
			}
		}
	}

	public virtual IEnumerator postScore(string car, string name, float score)
	{
		// The hash joins car, name, score and key in this order, so the server can check the query
		// values together.
		string hash = Md5.Md5Sum(string.Concat(car, name, score, secretKey));
		string highscore_url = addScoreUrl + "name=" + WWW.EscapeURL(name) + "&score=" + score + "&car=" + car + "&hash=" + hash;

		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(highscore_url);
		yield return hs_post; // Wait until the download is done

		// A failed post is only logged and is not retried.
		if (!string.IsNullOrEmpty(hs_post.error))
		{
			print("There was an error posting the high score: " + hs_post.error);
		}
	}

	public virtual void Main()
	{
	}
}
