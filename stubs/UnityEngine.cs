// Stands in for the Unity engine: what src/ calls, and the frame that a host plays.
using System.Collections;

namespace UnityEngine;

public class GameObject
{
	public static List<GameObject> all = new();
	public List<Component> components = new();
	public string name, tag;
	public bool activeSelf = true;

	public GameObject(string name)
	{
		this.name = name;
		all.Add(this);
	}

	public void SetActive(bool value) => activeSelf = value;
	public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
	/// <summary>
	/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
	/// </summary>
	public static GameObject FindWithTag(string tag) => all.Find(o => o.activeSelf && o.tag == tag);

	public T AddComponent<T>() where T : Component, new()
	{
		var component = new T { gameObject = this };
		components.Add(component);
		return component;
	}
}

public class Component
{
	public GameObject gameObject;
	public string tag { get => gameObject.tag; set => gameObject.tag = value; }
}

public class Transform : Component { }
public class Collider : Component { }
public class GUISkin { }
public record struct Rect(float x, float y, float width, float height);
public enum KeyCode { None, Return }

public class WaitForSeconds
{
	public double due;

	public WaitForSeconds(float seconds) => due = Time.time + seconds;
}

public class GUIText : Component
{
	public bool enabled = true;
	public string text;
}

public class MonoBehaviour : Component
{
	bool started;
	List<IEnumerator> routines = new();

	public static void print(object message) => Console.WriteLine(message);

	public void StartCoroutine(IEnumerator routine)
	{
		if (routine.MoveNext())
			routines.Add(routine);
	}

	public static void Frame(float seconds)
	{
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		GUI.drawn.Clear();
		foreach (var step in new[] { "Start", "Update", null, "OnGUI" })
			foreach (var behaviour in GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
			{
				if (step == null)
					behaviour.routines.RemoveAll(r => (r.Current is not WaitForSeconds wait || wait.due <= Time.time) && !r.MoveNext());
				else if (step != "Start" || !behaviour.started)
					behaviour.GetType().GetMethod(step)?.Invoke(behaviour, null);
				behaviour.started = true;
			}
	}
}

public static class GUI
{
	public static GUISkin skin;
	public static List<string> drawn = new();
	public static string clicked, typed;

	public static void Label(Rect position, string text) => drawn.Add(text);

	public static bool Button(Rect position, string text, string style = null)
	{
		drawn.Add("[" + text + "]");
		return text == clicked;
	}

	public static string TextField(Rect position, string text, int maxLength)
	{
		text = new string((typed ?? text).Take(maxLength).ToArray());
		drawn.Add("<" + text + ">");
		return text;
	}
}

public class Event
{
	public static Event current = new();
	public KeyCode keyCode;
}

public static class Screen { public static int width, height; }
public static class AudioListener { public static bool pause; }

public static class Time
{
	public static double time;
	public static float deltaTime, timeScale = 1;
}

public static class Application
{
	public static int loadedLevel;

	public static void LoadLevel(int index)
	{
		loadedLevel = index;
		GameObject.all.Clear();
	}
}

public static class PlayerPrefs
{
	public static Dictionary<string, object> prefs = new();

	public static bool HasKey(string key) => prefs.ContainsKey(key);
	public static float GetFloat(string key) => (float)prefs.GetValueOrDefault(key, 0f);
	public static void SetFloat(string key, float value) => prefs[key] = value;
	/// <summary>
	/// A missing key throws here, unlike Unity, which returns an empty string.
	/// </summary>
	public static string GetString(string key) => (string)prefs[key];
	public static void SetString(string key, string value) => prefs[key] = value;
}

public class WWW
{
	Task<string> result;

	public WWW(string url) => result = new HttpClient().GetAsync(url).ContinueWith(t => t.IsFaulted ? t.Exception.GetBaseException().Message : t.Result.IsSuccessStatusCode ? "" : t.Result.StatusCode.ToString());

	public string error => result.Result;

	public static string EscapeURL(string s) => Uri.EscapeDataString(s);
}
