/*
 * Persistent singleton holding player progress and settings, saved as line-per-value text files
 * under Application.persistentDataPath. PlayerData.dat holds the version line, coins,
 * audioEnabled, languageId, then 32 stageLock values. Each LevelData file, numbered by fileId,
 * holds the version line followed by a lock and stars pair per level. Loading a missing file sets
 * defaults and writes them at once, so a later load finds it. It also offers keyboard shortcuts
 * and a number formatter.
 */
using UnityEngine;
using System.IO;

public class GameManager : MonoBehaviour {
	public static GameManager instance;
	string versionData = "v17";

	[Header("Player")]
	public int coins;
	public int[] stageLock;
	public int[] stageCost;
	public int[,] starsEarned = new int[4*8,18];

	public AudioClip[] welldoneClips;
	public AudioSource audioPlayer;

	/*======= Level ==========*/
	[Header("Level")]
	public int currentStage = 1;
	public int currentLevel = 1;
	public string levelPrefix = "Green";
	public int maxStageLevels = 18;
	public int maxStages = 4;
	public int[,] levelLock = new int[4*8,18];

	public string[] levelPrefixes = { "Green", "Desert", "Space", "Snow" };

	[Header("Localization")]
	public string languageId;

	[Header("Sounds")]
	public int audioEnabled = 1;

	[Header("Misc")]
	public bool backFromGame;
	public bool isTraining;

	[Header("Bonus counters")]
	public int totalBonusCount;
	
	private void Awake() {
		if(instance == null) {
			instance = this;
		} else if(instance != this) {
			Destroy(gameObject);
		}

		DontDestroyOnLoad(this);
		audioPlayer = GetComponent<AudioSource>();

		// Before LoadGame, entry 0 is 0 and the other 31 are 1; LoadGame overwrites them when a
		// save file exists.
		stageLock = new int[8*4];

		for (int i=1;i<8*4;i++) {
		  stageLock[i] = 1;
		}

		LoadGame();
		// audioEnabled is 0 or 1, so it turns all sound off or to full volume.
		AudioListener.volume = audioEnabled;
	}

	void Start () {
		
	}

	void Update () {
		// X reloads the scene, S saves, L loads, and D, only in debug builds, deletes the save and
		// recreates defaults.
		if(Input.GetKeyDown(KeyCode.X)) {
			UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		if(Input.GetKeyDown(KeyCode.S)) {
			SaveGame();
		}

		if(Input.GetKeyDown(KeyCode.L)) {
			LoadGame();
		}

		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D)) {
			DeleteGame();
			LoadGame();
		}
	}

	public void SaveLevelData(int fileId) {
		StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/LevelData" + fileId + ".dat");
		sw.WriteLine(versionData);

		for (int i = 0; i < maxStageLevels; i++)
		{
			// fileId is 1-based; fileId 1 writes row 0 of the arrays.
			sw.WriteLine(levelLock[fileId-1,i]);
			sw.WriteLine(starsEarned[fileId-1,i]);
		}

	    sw.Close();
	}

	public void LoadLevelData(int fileId) {
		string fullPath = Application.persistentDataPath + "/LevelData" + fileId + ".dat";

		if(File.Exists(fullPath)) {
			using StreamReader sr = new StreamReader(fullPath);
			versionData = sr.ReadLine();
			
			for (int i = 0; i < maxStageLevels; i++)
			{
				// Reads must follow SaveLevelData's order, lock then stars; int.Parse throws if a
				// line is not a number.
				levelLock[fileId-1,i] = int.Parse(sr.ReadLine());
				starsEarned[fileId-1,i] = int.Parse(sr.ReadLine());
			}

			sr.Close();
		} else {
			// Starts at 1, so level 0 keeps its current lock value while the rest are set to 1.
			for (int i = 1; i < maxStageLevels; i++) { levelLock[fileId-1,i] = 1; }
			SaveLevelData(fileId);
		}
	}

	public void SaveGame() {
		string fullPath = Application.persistentDataPath + "/PlayerData.dat";

		StreamWriter sw = new StreamWriter(fullPath);
	    sw.WriteLine(versionData);
	    sw.WriteLine(coins);
	    sw.WriteLine(audioEnabled);
	    sw.WriteLine(languageId);

	    for (int i=0;i<8*4;i++) {
	      sw.WriteLine(stageLock[i]);
	    }

	    sw.Close();
	}

	public void LoadGame() {
		string fullPath = Application.persistentDataPath + "/PlayerData.dat";

		if(File.Exists(fullPath)) {
			using StreamReader sr = new StreamReader(fullPath);
			versionData = sr.ReadLine();
		    coins = int.Parse(sr.ReadLine());
		    audioEnabled = int.Parse(sr.ReadLine());
		    languageId = sr.ReadLine();

		    // Same order as SaveGame; a file with fewer lines makes ReadLine return null and
		    // int.Parse throw.
		    for (int i=0;i<8*4;i++) {
		      stageLock[i] = int.Parse(sr.ReadLine());
		    }

		    sr.Close();
		} else {
			coins = 0;
		    audioEnabled = 1;
		    languageId = "en";
			SaveGame();
		}
	}

	public void DeleteGame() {
		string fullPath = Application.persistentDataPath + "/PlayerData.dat";

		if(File.Exists(fullPath)) {
			File.Delete(fullPath);
			Debug.Log("Player data deleted!");
		}
	}

	public string Mid(string str, int pos, int size) {
	  // pos is 1-based, so Mid("1234567", 2, 3) gives "234".
	  return str.Substring(pos-1, size);
	}
	public string Left(string str, int length) {
	  return str.Substring(0, length);
	}
	public string Right(string str, int length) {
	  return str.Substring(str.Length - length, length);
	}
	
	/// <summary>
	/// Groups digits in threes for 4 to 9 characters: 1234567 gives "1 234 567". Shorter or longer
	/// strings come back unchanged. A minus sign counts as a character, so -1234 gives "-1 234".
	/// </summary>
	public string FormatNumber(int number, string d=" ") {
	  string stringResult = string.Empty;
	  string stringValue = number.ToString();

	  switch(stringValue.Length) {
	    case 4 :
	      stringResult = Left(stringValue, 1) + d + Right(stringValue, 3);
	      break;
	        
	    case 5 :
	      stringResult = Left(stringValue, 2) + d + Right(stringValue, 3);
	      break;
	      
	    case 6 :
	      stringResult = Left(stringValue, 3) + d + Right(stringValue, 3);
	      break;
	      
	    case 7 :
	      stringResult = Left(stringValue, 1) + d + Mid(stringValue,2,3) + d + Right(stringValue, 3);
	      break;
	      
	    case 8 :
	      stringResult = Left(stringValue, 2) + d + Mid(stringValue,3,3) + d + Right(stringValue, 3);
	      break;
	      
	    case 9 :
	      stringResult = Left(stringValue, 3) + d + Mid(stringValue,4,3) + d + Right(stringValue, 3);
	      break;
	      
	    default :
	      stringResult = stringValue;
	      break;
	  }
	  return stringResult;
	}
}
