// Does the engine's part: builds the levels, plays the input, prints the screen.
using UnityEngine;

public static class Race
{
	/// <summary>
	/// The car defaults to "Hyra". url stays null when no second argument is given, and Load then
	/// keeps the timer's own addScoreUrl.
	/// </summary>
	public static string car = "Hyra", url;
	public static Timer timer;
	static Checkpoint checkpoint;
	static Collider collider;

	public static void Main(string[] args)
	{
		car = args.FirstOrDefault() ?? car;
		url = args.ElementAtOrDefault(1);
		Load(1);
		// Reads until input ends; each line is one command and is followed by one printed screen.
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Play(line);
			Console.WriteLine(Screen());
		}
	}

	/// <summary>
	/// Application.LoadLevel first empties GameObject.all, so every call rebuilds from nothing. Any
	/// level but 1 gets only a Menu object.
	/// </summary>
	public static void Load(int level)
	{
		Application.LoadLevel(level);
		GUI.drawn.Clear();
		if (level != 1)
		{
			new GameObject("Menu").AddComponent<ToMenu>();
			return;
		}
		// The car is named like a Unity clone and tagged "Car", which Play looks up to check
		// CanGO.
		var carObj = new GameObject(car + "(Clone)") { tag = "Car" };
		carObj.AddComponent<Drivetrain>();
		collider = carObj.AddComponent<Collider>();
		var last = new GameObject("CheckpointLast");
		checkpoint = last.AddComponent<Checkpoint>();
		var finish = new GameObject("Finish");
		timer = finish.AddComponent<Timer>();
		timer.countMax = 3;
		timer.guiCountDown = finish.AddComponent<GUIText>();
		timer.highScore = finish.AddComponent<GUIText>();
		timer.guiTime = finish.AddComponent<GUIText>();
		// This Transform sits on the same object as the Checkpoint, whose tag it sets to "Checked"
		// on entry.
		timer.CheckpointLast = last.AddComponent<Transform>();
		timer.addScoreUrl = url ?? timer.addScoreUrl;
		var selector = new GameObject("Tracks").AddComponent<TrackSelector>();
		selector.Track1 = new GameObject("Track1");
		selector.Track2 = new GameObject("Track2");
		// Only Track1 starts active.
		selector.Track2.SetActive(false);
	}

	public static void Play(string line)
	{
		// With no space, IndexOf gives -1, so arg is the whole line: "finish" gives word and arg
		// "finish".
		var word = line.Split(' ')[0];
		var arg = line[(line.IndexOf(' ') + 1)..];
		var moves = GameObject.FindWithTag("Car")?.GetComponent("Drivetrain") is Drivetrain { CanGO: true };
		// Clicks, typing and keys last for this command only and are reset by every other one.
		GUI.clicked = word == "click" ? arg : null;
		GUI.typed = word == "type" ? arg : null;
		Event.current.keyCode = word == "key" ? Enum.Parse<KeyCode>(arg) : KeyCode.None;
		// Checkpoint and finish count only while an active car's Drivetrain has CanGO set.
		if (moves && word == "checkpoint")
			checkpoint.OnTriggerEnter(collider);
		if (moves && word == "finish")
			timer.OnTriggerEnter(collider);
		// Each frame is 0.1 s: "wait 4.5" plays 45 frames, and any other command plays one.
		for (var frames = word == "wait" ? Math.Round(double.Parse(arg) * 10) : 1; frames > 0; frames--)
			MonoBehaviour.Frame(0.1f);
		// A behaviour that calls Application.LoadLevel during a frame leaves GameObject.all empty;
		// Load then builds that level.
		if (GameObject.all.Count == 0)
			Load(Application.loadedLevel);
	}

	/// <summary>
	/// The first line gives the level and the names of active objects. After it come enabled
	/// GUIText texts and then what GUI drew in the last frame, one per line.
	/// </summary>
	public static string Screen()
	{
		var shown = GameObject.all.Where(o => o.activeSelf);
		var texts = shown.SelectMany(o => o.components).OfType<GUIText>().Where(t => t.enabled).Select(t => t.text);
		return "level " + Application.loadedLevel + ": " + string.Join(", ", shown.Select(o => o.name)) + "\n" + string.Join("\n", texts.Concat(GUI.drawn));
	}
}
