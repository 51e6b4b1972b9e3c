using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh on its own save folder and acts through the typed commands.
public abstract class GameTest : IDisposable {
	protected readonly string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() { Host.Start(save); }
	public void Dispose() { Directory.Delete(save, true); }

	protected static string Run(params string[] lines) { return string.Concat(lines.Select(Host.Run)); }
	protected static GameObject Find(string path) { return GameObject.Find(path); }
	protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	protected static bool Shown(string path) { return Find(path) != null; }
	protected string[] PlayerData() { return File.ReadAllLines(Path.Combine(save, "PlayerData.dat")); }

	// Writes a save and starts the program on it: coins, then the stage locks of the four courses.
	protected void Restart(int coins, params int[] stageLock) {
		File.WriteAllLines(Path.Combine(save, "PlayerData.dat"),
			new[] { "v17", coins.ToString(), "1", "en" }.Concat(Enumerable.Range(0, 32).Select(i => (i < stageLock.Length ? stageLock[i] : 1).ToString())));
		Host.Start(save);
	}

	// From the title into a level of the first course, then past the intro.
	protected static void PlayLevel(int level) {
		Run("click \"Title Manager\" SelectCourse 1", "click \"Title Manager\" StartLevel " + level, "wait 7");
	}

	// A drag from the ball away from the target, pull world units long, then the ball's run.
	protected static void Shoot(string target, float pull, float wait = 5f) {
		Vector3 ball = Find("Ball").transform.position;
		Vector3 aim = Find(target).transform.position - ball;
		Vector3 from = Camera.main.WorldToScreenPoint(ball), to = Camera.main.WorldToScreenPoint(ball - aim / aim.magnitude * pull);
		Run($"drag {from.x} {from.y} {to.x} {to.y}", "wait " + wait);
	}
}
