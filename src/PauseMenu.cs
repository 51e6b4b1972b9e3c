/*
 * Pauses and resumes play by switching Time.timeScale and SceneDirector's gameState string, and
 * backs the pause and well-done buttons. Every button handler sets the time scale back to 1 before
 * resetting the ball and changing scene. Scene changes to a level or to the title run through a
 * coroutine that starts the fade animation, waits one second, then loads. Stage 999 is treated
 * apart from numbered stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
	
	public static PauseMenu instance;
	public GameObject pauseUI;
	public GameObject welldoneUI;
	private bool isPaused;
	private Animator fadeAnimator;
	// Use this for initialization

	void Awake(){
		// This is set in Awake so that SceneDirector.Start can read welldoneUI through it.
		instance = this;
	}
	void Start () {
		pauseUI.SetActive(false);
		fadeAnimator = GameObject.Find ("GameUI/Fade Image").GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Activate();
		}
	}

	/// <summary>
	/// Pausing needs gameState "game" and resuming needs "paused", so Escape does nothing during
	/// the intro or the well-done screen.
	/// </summary>
	public void Activate(){
		if (!isPaused) {
			if (SceneDirector.instance.gameState == "game") {
				isPaused = true;
				Time.timeScale = 0f;
				SceneDirector.instance.gameState = "paused";
				pauseUI.SetActive (true);
			}
		} else {
			if (SceneDirector.instance.gameState == "paused") {
				isPaused = false;
				Time.timeScale = 1f;
				SceneDirector.instance.gameState = "game";
				pauseUI.SetActive (false);
			}
		}
	}

	public void Continue(){
		isPaused = false;
		Time.timeScale = 1f;
		SceneDirector.instance.gameState = "game";
		pauseUI.SetActive (false);
	}

	public void Restart(){
		// The time scale persists across scene loads, so without this reset the reloaded scene
		// would start frozen.
		Time.timeScale = 1;
		BallController.instance.ResetBall ();
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	public void ExitMainMenu(){
		Time.timeScale = 1;
		BallController.instance.ResetBall ();
		// Stages below 999 set backFromGame first. Stage 999 goes to the title without it.
		if (GameManager.instance.currentStage < 999) {
			GameManager.instance.backFromGame = true;
			StartCoroutine (TitleLoad ());
		} else {
			StartCoroutine (TitleLoad ());
		}
	}

	public void NextLevel(){
		Time.timeScale = 1;
		BallController.instance.ResetBall ();
		if (GameManager.instance.currentStage < 999) {
			GameManager.instance.currentLevel++;
			// With maxStageLevels 5, finishing level 5 makes currentLevel 6, which wraps to 1 and
			// returns to the title.
			if (GameManager.instance.currentLevel > GameManager.instance.maxStageLevels) {
				GameManager.instance.currentLevel = 1;
				ExitMainMenu ();
			} else {
				StartCoroutine (LevelLoad ());
			}
		} else {
			if (GameManager.instance.currentStage == 999) {
				StartCoroutine (TitleLoad ());
			}
		}
	}

	private IEnumerator LevelLoad(){
		fadeAnimator.SetBool ("fade", true);
		// WaitForSeconds counts scaled time, so this wait depends on the caller having set
		// timeScale back to 1.
		yield return new WaitForSeconds (1f);
		// The scene name is the prefix followed by the level number, such as the prefix plus "3".
		SceneManager.LoadScene (GameManager.instance.levelPrefix + GameManager.instance.currentLevel);
	}

	private IEnumerator TitleLoad(){
		fadeAnimator.SetBool ("fade", true);
		yield return new WaitForSeconds (1f);
		SceneManager.LoadScene ("title");
	}
}
