using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// Turns typed commands into the frames, input and button clicks a player gives.
public static class Host {
	// The store's price strings, handed to the billing stand-in.
	static readonly string[] s_prices = { "$0.99", "$2.99", "$6.99", "$9.99" };

	// A fresh start: the save folder, the scenes and the store's prices, then the title.
	public static void Start(string saveDir) {
		Engine.Reset();
		// Parsing and formatting use the invariant culture, so "wait 0.5" and the printed numbers
		// use a dot on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = Path.GetFullPath(saveDir);
		for (int i = 0; i < s_prices.Length; i++) {
			UnityPurchasing.priceList["coin" + (i + 1)] = s_prices[i];
		}
		Scenes.Register();
		Engine.Load("Title");
	}

	// Runs one typed command and returns what it prints.
	public static string Run(string line) {
		// Words split on spaces, but a quoted run stays whole and loses its quotes: click "Play
		// Button" Go gives click, Play Button, Go.
		string[] w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		if (w.Length == 0) {
			return string.Empty;
		}
		try {
			return Command(w);
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidCastException) {
			return "bad command: " + line + "\n";
		}
	}

	static string Command(string[] w) {
		switch (w[0]) {
			case "show":
				return Show();
			case "wait":
				// Seconds become whole frames: "wait 0.5" runs 0.5 / frameTime frames, rounded to
				// the nearest.
				Frames((int) Math.Round(float.Parse(w[1]) / Engine.frameTime));
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
				Engine.Frame();
				break;
			case "click":
				return Click(w[1], w[2], w.Length > 3 ? w[3] : null);
			case "drag":
				float[] p = w.Skip(1).Select(float.Parse).ToArray();
				// Eleven pressed frames move from the start point to the end point in tenths, then
				// the release comes on a frame of its own.
				for (int i = 0; i <= 10; i++) {
					Input.SetMouse(true, p[0] + (p[2] - p[0]) * i / 10f, p[1] + (p[3] - p[1]) * i / 10f);
					Engine.Frame();
				}
				Input.SetMouse(false, p[2], p[3]);
				Engine.Frame();
				break;
			case "tap":
				// Press and release fall on separate frames, so scripts can see both the down and
				// the up.
				Input.SetMouse(true, float.Parse(w[1]), float.Parse(w[2]));
				Engine.Frame();
				Input.SetMouse(false, float.Parse(w[1]), float.Parse(w[2]));
				Engine.Frame();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				return "unknown command: " + w[0] + "\n";
		}
		return string.Empty;
	}

	static void Frames(int n) {
		// Stops early once a quit has been requested.
		for (int i = 0; i < n && !Engine.quitRequested; i++) {
			Engine.Frame();
		}
	}

	// What a UI button's OnClick does: the public method of a behaviour on the active object.
	static string Click(string objectName, string method, string arg) {
		GameObject go = GameObject.Find(objectName);
		if (go == null) {
			return "no active object: " + objectName + "\n";
		}
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
			if (m == null) {
				continue;
			}
			try {
				// Every parameter gets the same argument converted to its type; with no argument,
				// null is converted.
				m.Invoke(b, m.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType)).ToArray());
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			// The frame runs even when the method threw.
			Engine.Frame();
			return string.Empty;
		}
		return "no public method " + method + " on " + objectName + "\n";
	}

	static string Show() {
		StringBuilder sb = new StringBuilder("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy)) {
			sb.Append(go.path);
			Text text = go.GetComponent<Text>();
			if (text) {
				// alpha is printed only when it is below 1.
				sb.Append(" = \"" + text.text + "\"" + (text.color.a < 1f ? " alpha=" + Number(Mathf.Clamp(text.color.a, 0f, 1f)) : ""));
			}
			Image image = go.GetComponent<Image>();
			if (image) {
				sb.Append(" fill=" + Number(image.fillAmount));
			}
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			// The camera's point is the world point at the centre of the screen.
			if (sprite && sprite.isVisible || go.GetComponent<Camera>()) {
				sb.Append(" @ " + Number(go.transform.position.x) + "," + Number(go.transform.position.y));
			}
			sb.Append('\n');
		}
		foreach (string r in Engine.TakeRecords()) {
			sb.Append(r + "\n");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Up to two decimals with no trailing zeros: 0.5 prints "0.5" and 1 prints "1".
	/// </summary>
	static string Number(float f) { return f.ToString("0.##"); }
}
