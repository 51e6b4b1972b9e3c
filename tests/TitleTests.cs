/*
 * Checks the title scene by clicking methods on the "Title Manager" object and pressing keys. It
 * covers the save file the program makes, course choice and purchase, level start, settings,
 * secret codes, the shop, the quit menu and Escape. The PlayerData.dat lines read here are a
 * version tag, the coin count, a sound flag, the language, then one lock value per course, where 0
 * is open. A fresh save opens course 1 and locks course 2. Restart writes a save with given coins
 * and locks and starts the program on it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class TitleTests : GameTest {
	const string Title = "\"Title Manager\" ";

	[Fact]
	public void StartMakesTheSaveThenShowsBankAndBadges() {
		Assert.Equal(new[] { "v17", "0", "1", "en", "0", "1" }, PlayerData().Take(6));

		// Courses 1 and 2 are opened, so Desert shows no lock, and Space still shows its 20 000
		// price.
		Restart(1000000, 0, 0);
		Assert.Equal("1 000 000", Text("Bank Info/Coin Text"));
		Assert.False(Shown("Lock Info Desert"));
		Assert.Equal("20 000", Text("Button Space/Lock Info Space/Price Tag"));
	}

	[Fact]
	public void UnlockedCourseListsLevelsWithStarsAndLocks() {
		Restart(0, 0, 0);
		// Level 1 is open with 2 stars, level 2 is open with none, and every later level is
		// locked. Course 2's buttons read 19 to 21, so the numbering continues after course 1's 18
		// levels.
		File.WriteAllLines(Path.Combine(save, "LevelData2.dat"), new[] { "v17", "0", "2", "0", "0" }.Concat(Enumerable.Repeat("1", 32)));
		Run("click " + Title + "SelectCourse 2");

		Assert.Equal("Desert", Text("Level Select UI/Course Name"));
		Assert.Equal("Desert", Find("Course Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal(new[] { "19", "20", "21" }, new[] { 1, 2, 3 }.Select(n => Text("Level " + n + "/Text")));
		Assert.True(Shown("Level 1/Star2") && !Shown("Level 1/Star3"));
		Assert.False(Shown("Level 2/Lock Image"));
		Assert.True(Shown("Level 3/Lock Image"));
	}

	[Fact]
	public void LockedCourseIsBoughtOrSaysOutOfCash() {
		// A fresh save has 0 coins, so the locked course 3 only offers the out-of-cash panel.
		Run("click " + Title + "SelectCourse 3");
		Assert.True(Shown("Out Of Cash UI"));

		Restart(30000, 0);
		Run("click " + Title + "SelectCourse 3");
		Assert.Equal("20 000", Text("Unlock Stage UI/Panel/Price Text"));
		Run("click " + Title + "UnlockStage");
		Assert.False(Shown("Lock Info Space"));
		Assert.Equal("10 000", Text("Bank Info/Coin Text"));
		// 30 000 minus the 20 000 price leaves 10 000. The course locks read 0, 1, 0, with only
		// Space newly opened.
		Assert.Equal(new[] { "10000", "0", "1", "0" }, PlayerData().Skip(1).Take(1).Concat(PlayerData().Skip(4).Take(3)));
	}

	[Fact]
	public void LevelStartsAfterTheFadeUnlessLocked() {
		// Level 2 is locked on a fresh save, so the start is refused with a log line.
		string said = Run("click " + Title + "SelectCourse 1", "click " + Title + "StartLevel 2", "show");
		Assert.Contains("log: Locked!", said);

		Assert.Contains("fade=True", Run("click " + Title + "StartLevel 1", "show"));
		// The scene changes between 0.9 s and 1.1 s after the fade starts.
		Run("wait 0.9");
		Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Run("wait 0.2");
		Assert.Equal("Green1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TrainingCourseLoadsTraining() {
		Run("click " + Title + "SelectCourse 999");
		Assert.Equal("Training1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SoundToggleIsShownHeardAndSaved() {
		Run("click " + Title + "OpenSettings", "click " + Title + "SetAudio", "show");
		Assert.True(Shown("Settings UI/Sound Off"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("0", PlayerData()[2]);
		// At volume 0 the audio stub records no sound, so going back plays nothing that shows.
		Assert.DoesNotContain("sound:", Run("click " + Title + "BackToMainMenu", "show"));

		Run("click " + Title + "OpenSettings", "click " + Title + "SetAudio");
		Assert.False(Shown("Settings UI/Sound Off"));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void LanguageIsSavedAndTheTitleReloads() {
		Run("click " + Title + "OpenSettings", "click " + Title + "OpenLanguage");
		Assert.True(Shown("Language UI"));
		Run("click " + Title + "SelectLanguage fr");
		Assert.Equal("fr", PlayerData()[3]);
		Assert.False(Shown("Language UI"));
		Assert.True(Shown("Course Select"));
	}

	[Fact]
	public void CreditsGoBackToSettings() {
		Run("click " + Title + "OpenSettings", "click " + Title + "OpenCredits");
		Assert.True(Shown("Credits UI") && !Shown("Settings UI"));
		Run("click " + Title + "BackToSettings");
		Assert.True(Shown("Settings UI") && !Shown("Credits UI"));
	}

	/// <summary>
	/// Each letter sends its index from 'A' (A gives 0, C gives 2) to AddCodeItem, then the letter
	/// itself to AddCodeString.
	/// </summary>
	static void Type(string code) {
		foreach (char c in code) {
			Run("click " + Title + "AddCodeItem " + (c - 'A'), "click " + Title + "AddCodeString " + c);
		}
	}

	static int Symbols() { return Engine.Objects.Count(o => o.name.StartsWith("Symbol")); }

	[Fact]
	public void SecretCodesPayResetOrAreDropped() {
		Run("click " + Title + "OpenSettings", "click " + Title + "OpenCode");
		// Six letters leave only five symbols, so entry stops at five. Leaving for the settings
		// clears them.
		Type("ABCDEF");
		Assert.Equal(5, Symbols());
		Run("click " + Title + "BackToSettings");
		Assert.Equal(0, Symbols());

		Run("click " + Title + "OpenCode");
		// "CCB" gives one million coins and saves them, "JEB" resets the coins to 0, and an
		// unknown code changes nothing but clears the typed string.
		Type("CCB");
		Run("click " + Title + "EnterCode");
		Assert.Equal("1000000", PlayerData()[1]);
		Assert.Equal(0, Symbols());

		Run("click " + Title + "OpenCode");
		Type("JEB");
		Run("click " + Title + "EnterCode");
		Assert.Equal("0", PlayerData()[1]);
		Assert.Equal(0, GameManager.instance.coins);

		Run("click " + Title + "OpenCode");
		Type("ABC");
		Run("click " + Title + "EnterCode");
		Assert.Equal("0", PlayerData()[1]);
		Assert.Equal(string.Empty, TitleManager.instance.codeString);
	}

	[Fact]
	public void ShopShowsPricesAndPaysOnlyWhenTheStoreDoes() {
		Run("click " + Title + "EnterShop");
		Assert.Equal("$0.99", Text("Item 1/1/Coin 1"));
		Assert.Equal("$9.99", Text("Item 4/4/Coin 4"));

		// Without paysNext the store declines, and no coins are added.
		Assert.Contains("log: OnPurchaseFailed: FAIL. Product: 'coin2'", Run("click " + Title + "Purchase 2", "show"));
		Assert.Equal("0", PlayerData()[1]);

		// paysNext is set before every purchase because the store clears it after each paid one.
		// The four packs add up to 130 000.
		foreach (int n in new[] { 1, 2, 3, 4 }) {
			UnityPurchasing.paysNext = true;
			Run("click " + Title + "Purchase " + n);
		}
		Assert.Equal("130000", PlayerData()[1]);
		Assert.Equal("130 000", Text("Bank Info/Coin Text"));
	}

	[Fact]
	public void QuitMenuContinuesOrEndsTheProgram() {
		Run("key Escape");
		Assert.True(Shown("Quit UI") && !Shown("Course Select"));
		Run("click " + Title + "Continue");
		Assert.True(!Shown("Quit UI") && Shown("Course Select"));
		// QuitGame only raises the engine's quit request, which the test reads.
		Run("click " + Title + "ActivateQuitMenu", "click " + Title + "QuitGame");
		Assert.True(Engine.quitRequested);
	}

	[Theory]
	[InlineData("SelectCourse 1", "Level Select UI", "Course Select")]
	[InlineData("SelectCourse 2", "Out Of Cash UI", "Course Select")]
	[InlineData("EnterShop", "ShopUI", "Course Select")]
	[InlineData("ActivateQuitMenu", "Quit UI", "Course Select")]
	[InlineData("OpenSettings", "Settings UI", "Course Select")]
	[InlineData("OpenSettings|OpenCredits", "Credits UI", "Settings UI")]
	[InlineData("OpenSettings|OpenLanguage", "Language UI", "Settings UI")]
	[InlineData("OpenSettings|OpenCode", "Code UI", "Settings UI")]
	public void EscapeStepsBackOneLayer(string open, string panel, string back) {
		// The open steps are separated by "|". Escape then closes the top panel and shows the
		// layer beneath it.
		foreach (string click in open.Split('|')) {
			Run("click " + Title + click);
		}
		Assert.True(Shown(panel));
		Run("key Escape");
		Assert.True(!Shown(panel) && Shown(back));
	}

	[Fact]
	public void DevMillionAddsAndSaves() {
		Run("click " + Title + "DEV_Million");
		Assert.Equal("1 000 000", Text("Bank Info/Coin Text"));
		Assert.Equal("1000000", PlayerData()[1]);
	}

	[Fact]
	public void KeysDeleteSaveLoadAndReload() {
		Restart(500, 0, 0);
		// Key D deletes the save only in a debug build. S saves, L loads back the saved 7, and X
		// reloads the title, which gives a new TitleManager.
		Debug.isDebugBuild = false;
		Run("key D");
		Assert.Equal("500", PlayerData()[1]);
		Debug.isDebugBuild = true;
		Run("key D");
		Assert.Equal(new[] { "0", "0" }, new[] { PlayerData()[1], Text("Bank Info/Coin Text") });
		Assert.Equal(0, GameManager.instance.coins);
		GameManager.instance.coins = 7;
		Run("key S");
		Assert.Equal("7", PlayerData()[1]);
		GameManager.instance.coins = 8;
		Run("key L");
		Assert.Equal(7, GameManager.instance.coins);
		TitleManager before = TitleManager.instance;
		Run("key X");
		Assert.NotSame(before, TitleManager.instance);
	}
}
