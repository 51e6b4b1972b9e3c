/*
 * Runs one level: it counts cans and coins, shows a fading intro, animates the bank coin counter,
 * and handles reaching the goal. gameState goes from "intro" to "game" when an intro fade-out
 * ends. It becomes "welldone" once isInGoal is seen. PauseMenu and StarController read this state.
 * On the goal, it awards 1 to 3 stars, saves progress for numbered stages, and shows the well-done
 * UI taken from PauseMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneDirector : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Start, not Awake.
	/// </summary>
	public static SceneDirector instance;
	private GameObject m_gameendUI;
	private bool m_jinglePlayed;

	[Header("Game")]
	public string gameState;
	public int rewardStarCount;
	[Header("Pickups")]
	public int canCount;
	public int coinsLeft;
	public bool isInGoal;
	[Header("Welldone Effects")]
	public GameObject[] balloons;
	private Text introText;
	private Text introTitle;
	private Text coinText;
	[Header("UI Elements")]
	public Text canText;
	public Text coinsLeftText;
	/// <summary>
	/// value is the coin total on screen. destValue is the total it counts toward.
	/// </summary>
	private int value;
	private int destValue;
	public bool mapScrolling;

	[Header("Bonus")]
	public int bonusMaxCollect = 10;
	
	void Start () {
		instance = this;
		m_jinglePlayed = false;
		m_gameendUI = PauseMenu.instance.welldoneUI;
		rewardStarCount = 1;
		Init_Level ();
	}

	void LateUpdate(){
		if (!CameraController.instance.introMove && !CameraController.instance.introWaiting) {
		}
	}
	
	void Update () {
		// The stored coin total is the animated value, so after AddScore it climbs by 10 per frame
		// until it meets the target.
		GameManager.instance.coins = UpdateScoreCounter (10);
		coinText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");

		// m_jinglePlayed makes this reward block run only once per level.
		if (isInGoal && !m_jinglePlayed) {
			SetupBalloons ();
			m_jinglePlayed = true;
			// Training (stage 999) has no clip of its own and takes the last one.
			GameManager.instance.audioPlayer.PlayOneShot (GameManager.instance.welldoneClips [Mathf.Min (GameManager.instance.currentStage, GameManager.instance.welldoneClips.Length) - 1]);
			gameState = "welldone";
			// Stars start at 1 from Start and gain one when canCount is 0 and one when coinsLeft
			// is 0.
			if (canCount == 0)
				rewardStarCount++;

			if (coinsLeft == 0)
				rewardStarCount++;
			
			if (GameManager.instance.currentStage < 999) {
				// Indexes are zero-based, so stage 2 level 3 writes [1, 2]. The lock entry [stage
				// - 1, currentLevel] belongs to the following level, so it is skipped on the
				// stage's last level.
				GameManager.instance.starsEarned [GameManager.instance.currentStage - 1, GameManager.instance.currentLevel - 1] = rewardStarCount;
				if (GameManager.instance.currentLevel < GameManager.instance.maxStageLevels) {
					GameManager.instance.levelLock [GameManager.instance.currentStage - 1, GameManager.instance.currentLevel] = 0;
				}
				GameManager.instance.SaveLevelData (GameManager.instance.currentStage);
				GameManager.instance.SaveGame ();
			}
			m_gameendUI.SetActive (true);
		}
	}

	public void SetupBalloons(){
		float minX = Camera.main.transform.position.x - 8f;
		float maxX = Camera.main.transform.position.x + 8f;
		// Spawns 15 balloons within 8 units either side of the camera and 7 to 17 units below it,
		// since the integer Random.Range excludes its maximum.
		for (int i = 0; i < 15; i++){
			int index = Random.Range (0, balloons.Length);
			Instantiate (balloons [index], new Vector3 (Random.Range (minX, maxX), Camera.main.transform.position.y - Random.Range (7, 18), 0), Quaternion.identity);
		}
	}

	public void Init_Level(){
		value = GameManager.instance.coins;
		destValue = value;
		coinText = GameObject.Find ("GameUI/Bank Coins Text").GetComponent <Text>();
		canText = GameObject.Find ("GameUI/Cans Left Text").GetComponent <Text>();
		coinsLeftText = GameObject.Find ("GameUI/Coins Left Text").GetComponent <Text>();
		introText = GameObject.Find ("GameUI/Intro Text").GetComponent <Text>();
		introTitle = GameObject.Find ("GameUI/Intro Title").GetComponent <Text>();
		// Stage 2, level 3 with 5 levels per stage shows "Level 8". Training always shows 1.
		int levelNumber = (GameManager.instance.currentStage - 1) * GameManager.instance.maxStageLevels + GameManager.instance.currentLevel;
		if(GameManager.instance.isTraining)
			levelNumber = 1;
		introText.text = "Level " + levelNumber;
		introTitle.text = "Get Ready!";
		gameState = "intro";
		// The counters are added to, not reset, so each call of Init_Level adds the tagged objects
		// on top of the existing counts.
		GameObject[] cansLevel = GameObject.FindGameObjectsWithTag ("can");
		foreach(GameObject can in cansLevel){
			canCount++;
		}
		canText.text = "x " + canCount.ToString ();

		GameObject[] coinsLevel = GameObject.FindGameObjectsWithTag ("coin");
		foreach(GameObject coin in coinsLevel){
			coinsLeft++;
		}
		coinsLeftText.text = "x " + coinsLeft.ToString ();
		StartCoroutine (DisplayIntroText());
		isInGoal = false;
		BonusCounter.instance.InitBonus (bonusMaxCollect);
	}

	/// <summary>
	/// The title fades in over 1 s and the text over 1.2 s. After 2 s from the start, both fade out
	/// over 0.8 s.
	/// </summary>
	public IEnumerator DisplayIntroText(){
		StartCoroutine (FadeTextIn (1f, introTitle));
		StartCoroutine (FadeTextIn (1.2f, introText));
		yield return new WaitForSeconds (2f);
		StartCoroutine (FadeTextOut (0.8f, introTitle));
		StartCoroutine (FadeTextOut (0.8f, introText));
	}
	
	/// <summary>
	/// Alpha rises by deltaTime / t each frame, so it reaches 1 after about t seconds. Starting the
	/// fade resets gameState to "intro".
	/// </summary>
	public IEnumerator FadeTextIn(float t, Text i){
		gameState = "intro";
		i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
		while(i.color.a<1.0f){
			i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a + (Time.deltaTime / t));
			yield return null;
		}
	}
	
	public IEnumerator FadeTextOut(float t, Text i){
		i.color = new Color(i.color.r, i.color.g, i.color.b, 1);
		while(i.color.a>0.0f){
			i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - (Time.deltaTime / t));
			yield return null;
		}
		// Each fade-out ends by setting "game", which is what allows pausing.
		gameState = "game";
	}

	public void AddScore(int amount){
		destValue += amount;
	}

	/// <summary>
	/// With value 100 and destValue 125, successive calls return 110, 120 and then 125, because the
	/// counter is clamped at the target.
	/// </summary>
	private int UpdateScoreCounter(int addStep){
		if (value < destValue) {
			value += addStep;
			if (value > destValue)
				value = destValue;
		}
		return value;
	}
}
