/*
 * Plays levels of the first course through the host's typed commands (clicks, drags, keys and
 * waits) and checks the scene objects, the HUD texts, the camera position and LevelData1.dat. Most
 * tests enter a level with PlayLevel and then act with Shoot. Other tests set SceneDirector fields
 * directly and wait briefly so the game reacts. The theories pin the rules for stars, can scoring,
 * score counting and number grouping. UnlockFirstCourse writes the level file first, and the test
 * then restarts the program or goes back through the title so that the file is read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest {
	static float CameraX { get { return Camera.main.transform.position.x; } }

	void UnlockFirstCourse() {
		File.WriteAllLines(Path.Combine(save, "LevelData1.dat"), new[] { "v17" }.Concat(Enumerable.Repeat("0", 36)));
	}

	// Knocks both cans, takes both coins and reaches the flag.
	static void PlayThrough() {
		Shoot("Can 1", 3f);
		Shoot("Can 2", 1f);
		Shoot("Can 2", 1.5f);
		Shoot("Goal Flag", 4f, 3f);
	}

	[Fact]
	public void LevelStartsWithIntroCountsAndCamera() {
		// After 1.1 s the intro is showing. The camera starts at x 12 and, once the intro ends,
		// eases to -2, which is why the later check allows 2 decimals.
		Run("click \"Title Manager\" SelectCourse 1", "click \"Title Manager\" StartLevel 1", "wait 1.1");
		Assert.Equal("Level 1", Text("Intro Text"));
		Assert.Equal("Get Ready!", Text("Intro Title"));
		Assert.Equal(new[] { "x 2", "x 2" }, new[] { Text("Cans Left Text"), Text("Coins Left Text") });
		Assert.Equal(12f, CameraX);
		Assert.Equal("intro", SceneDirector.instance.gameState);

		Run("wait 6");
		Assert.Equal(-2f, CameraX, 2);
		Assert.Equal("game", SceneDirector.instance.gameState);
		Assert.True(Find("Intro Text").GetComponent<UnityEngine.UI.Text>().color.a <= 0f);
	}

	[Fact]
	public void DragFromTheBallAimsAndShootsElsewhereItPans() {
		PlayLevel(1);
		Vector3 ball = Camera.main.WorldToScreenPoint(Find("Ball").transform.position);
		// Pressing on the ball's screen point and running one frame is enough to start aiming,
		// before any drag.
		Input.SetMouse(true, ball.x, ball.y);
		Engine.Frame();
		Assert.True(BallController.instance.isAiming);
		// Dragging 250 pixels to the left of the ball shoots it right, opposite the pull.
		Run($"drag {ball.x} {ball.y} {ball.x - 250} {ball.y}");
		Assert.False(BallController.instance.isAiming);
		Assert.True(Find("Ball").GetComponent<Rigidbody2D>().velocity.x > 0f);
		Run("wait 1");
		Assert.True(CameraX > -2f);

		// The wait lets the ball settle. A drag that starts away from the ball pans the camera
		// instead of aiming: a leftward swipe moves the camera right, to between 11 and 12.
		Run("wait 5", "drag 1200 600 200 600");
		Assert.False(BallController.instance.isAiming);
		Assert.InRange(CameraX, 11f, 12f);
	}

	[Fact]
	public void CansScoreWhenKnockedAndTheFrozenOneAfterItsIce() {
		PlayLevel(1);
		Shoot("Can 1", 3f);
		Assert.False(Shown("Can 1"));
		Assert.Equal("x 1", Text("Cans Left Text"));

		// This first hit only breaks the ice, so the count stays at 1 until the next shot knocks
		// the can.
		Shoot("Can 2", 1f);
		Assert.False(Shown("Can 2/Ice Block"));
		Assert.Equal("x 1", Text("Cans Left Text"));

		Shoot("Can 2", 1.5f);
		Assert.False(Shown("Can 2"));
		Assert.Equal("x 0", Text("Cans Left Text"));
		Assert.Equal("1 300", Text("Bank Coins Text"));
	}

	[Fact]
	public void BallTakesCoins() {
		PlayLevel(1);
		Shoot("Coin 2", 1.5f, 1f);
		Assert.Equal("x 0", Text("Coins Left Text"));
		Assert.Equal("100", Text("Bank Coins Text"));
	}

	[Fact]
	public void BonusMeterShowsFromTheSecondHitPaysWhenFullAndHides() {
		PlayLevel(1);
		Run("show");
		Shoot("Can 1", 3f, 1f);
		string said = Run("show");
		Assert.Contains("anim: BonusCounter bonusIn=trigger", said);
		Assert.Contains("fill=0.67", said);

		said = Run("wait 5", "show");
		Assert.Contains("Bonus Bar fill=0", said);
		Assert.Contains("Bank Coins Text = \"1 200\"", said);
		Assert.Contains("anim: BonusCounter bonusOut=trigger", said);
	}

	[Fact]
	public void GoalOpensWelldoneWithStarsAndUnlocksTheNextLevel() {
		PlayLevel(1);
		PlayThrough();
		Assert.True(Shown("Welldone UI"));
		Assert.Equal(3, SceneDirector.instance.rewardStarCount);
		Assert.Equal(15, Engine.Objects.Count(o => o.name.StartsWith("Balloon")));
		Assert.True(Vector3.Distance(Find("Star Target 3").transform.position, Find("Welldone UI/Star3").transform.position) <= 0.05f);
		Assert.Equal(new[] { "0", "3", "0" }, File.ReadAllLines(Path.Combine(save, "LevelData1.dat")).Skip(1).Take(3));

		// Back on the title's level list, level 1 shows three stars and level 2 has no lock.
		Run("click PauseMenu ExitMainMenu", "wait 1.1");
		Assert.True(Shown("Level 1/Star3"));
		Assert.False(Shown("Level 2/Lock Image"));
	}

	[Fact]
	public void PauseMenuPausesRestartsExitsAndGoesOn() {
		PlayLevel(1);
		// Escape toggles the pause panel, and time is frozen while it shows.
		Run("key Escape");
		Assert.True(Shown("Pause UI"));
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape");
		Assert.False(Shown("Pause UI"));

		// Restart from the pause menu puts time back to 1 and replays the intro.
		Run("click PauseMenu Activate", "click PauseMenu Restart");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("intro", SceneDirector.instance.gameState);

		Run("wait 7", "click PauseMenu NextLevel", "wait 1.1");
		Assert.Equal("Green2", SceneManager.GetActiveScene().name);
		Run("wait 7", "click PauseMenu ExitMainMenu", "wait 1.1");
		Assert.True(Shown("Level Select UI"));

		UnlockFirstCourse();
		// Escape steps back from the level list to the course select. Level 18 is the course's
		// last level, so NextLevel returns to the Title scene.
		Run("key Escape", "click \"Title Manager\" SelectCourse 1", "click \"Title Manager\" StartLevel 18", "wait 8");
		Run("click PauseMenu NextLevel", "wait 1.1");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TrainingHintsLeadToTheEndAndTheGoalWorks() {
		// Course 999 is the training course. Each later hint appears after 1.5 s and freezes time
		// until ProceedInfo is clicked.
		Run("click \"Title Manager\" SelectCourse 999", "wait 7");
		Assert.True(Shown("Info 1") && Shown("Highlight Mask"));
		Shoot("Can 1", 3f, 1f);
		Assert.False(Shown("Info 1") || Shown("Highlight Mask"));
		foreach (int hint in new[] { 2, 3, 4 }) {
			Run("wait 1.5");
			Assert.True(Shown("Info " + hint));
			Assert.Equal(0f, Time.timeScale);
			Run("click TrainingManager ProceedInfo", "wait 5");
			Assert.Equal(1f, Time.timeScale);
			Shoot("Goal Flag", 0.5f, 0.5f);
		}
		Run("wait 5");
		Assert.False(GameManager.instance.isTraining);

		// Once training is over, a full shot reaches the flag, and NextLevel from training returns
		// to the Title scene.
		Shoot("Goal Flag", 5f);
		Assert.True(Shown("Welldone UI"));
		Run("click PauseMenu NextLevel", "wait 1.1");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LevelObjectsMove() {
		PlayLevel(1);
		Vector3 platform = Find("Moving Platform").transform.position, hay = Find("Hay").transform.position;
		Vector3 hills = Find("Hills").transform.position;
		Assert.False(Shown("Dust"));
		Run("wait 1");
		Assert.NotEqual(platform, Find("Moving Platform").transform.position);
		Assert.NotEqual(hay, Find("Hay").transform.position);
		// The propeller turns while its hub child stays at 0 degrees.
		Assert.NotEqual(0f, Find("Propeller").transform.rotation.eulerAngles.z);
		Assert.Equal(0f, Find("Propeller/Hub").transform.rotation.eulerAngles.z);

		// The pan drag moves the camera right, and the hills follow it rightwards.
		Run("drag 1200 600 200 600");
		Assert.True(Find("Hills").transform.position.x > hills.x);
	}

	// Rules the levels rest on.

	[Theory]
	[InlineData(1, 1, 1, 1)]
	[InlineData(1, 0, 1, 2)]
	[InlineData(1, 0, 0, 3)]
	[InlineData(18, 1, 0, 2)]
	public void GoalCountsStarsAndUnlocksTheNextLevel(int level, int cans, int coins, int stars) {
		// The stars are 1, plus 1 if no can is left, plus 1 if no coin is left. For example, (cans
		// 1, coins 0) gives 1 + 0 + 1 = 2. Level 18 checks the file's last line, 36.
		UnlockFirstCourse();
		Host.Start(save);
		PlayLevel(level);
		SceneDirector.instance.canCount = cans;
		SceneDirector.instance.coinsLeft = coins;
		SceneDirector.instance.isInGoal = true;
		Run("wait 0.1");
		Assert.Equal(stars, GameManager.instance.starsEarned[0, level - 1]);
		Assert.Equal(stars.ToString(), File.ReadAllLines(Path.Combine(save, "LevelData1.dat"))[2 * level]);
		Assert.True(Shown("Welldone UI"));
	}

	[Fact]
	public void ScoreCounterClimbsByTenAndStops() {
		PlayLevel(1);
		SceneDirector.instance.AddScore(25);
		// AddScore(25) climbs by at most 10 a frame: 10, 20, then 25, where it stays.
		int[] seen = Enumerable.Range(0, 4).Select(i => { Engine.Frame(); return GameManager.instance.coins; }).ToArray();
		Assert.Equal(new[] { 10, 20, 25, 25 }, seen);
	}

	[Theory]
	[InlineData(2f, 0f, false)]
	[InlineData(2f, 90f, true)]
	[InlineData(0.5f, 90f, false)]
	[InlineData(2f, 350f, false)]
	public void CanScoresWhenMovedFarAndTipped(float moved, float angle, bool scored) {
		// A can scores only when it has moved far enough and is tipped. A rise of 0.5, or a tilt
		// of 0 or 350 degrees (10 degrees off upright, since eulerAngles runs 0 to 360), leaves
		// the count at 2.
		PlayLevel(1);
		Transform can = Find("Can 1").transform;
		can.position = can.position + new Vector3(0f, moved, 0f);
		can.rotation = Quaternion.Euler(0f, 0f, angle);
		Run("wait 0.1");
		Assert.Equal(scored ? "x 1" : "x 2", Text("Cans Left Text"));
	}

	[Theory]
	[InlineData(999, "999")]
	[InlineData(1234, "1 234")]
	[InlineData(123456, "123 456")]
	[InlineData(1234567, "1 234 567")]
	[InlineData(123456789, "123 456 789")]
	public void FormatNumberGroupsThousands(int number, string shown) {
		// The digits are grouped by threes from the right with spaces, so 999 gets no separator.
		Assert.Equal(shown, GameManager.instance.FormatNumber(number));
	}
}
