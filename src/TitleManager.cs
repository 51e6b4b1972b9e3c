/*
 * Runs the title screen by showing one panel at a time and recording which one in the state
 * string, which routes Escape and guards several buttons. Save data lives on GameManager: coins,
 * stage and level locks, stars and audio. IAPManager holds the coin label and the store. Methods
 * here change that data, call SaveGame, and redraw the coin text. Picking a course opens level
 * select, offers an unlock, or reports too few coins; a level loads after a one-second fade. A
 * code screen spawns symbol objects and builds a string that EnterCode matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the title menu; each Awake overwrites it, so the
    /// last instance to wake is the one reached.
    /// </summary>
    public static TitleManager instance;

    [Header("UI")]
    public GameObject courseSelectUI;
    public GameObject levelSelectUI;
    public GameObject creditsUI;
    public GameObject UIButtons;
    public GameObject quitUI;
    public GameObject shopUI;
    public GameObject settingsUI;
    public GameObject languageUI;
    public GameObject codeUI;
    public GameObject unlockUI;
    public GameObject bankInfo;
    public GameObject outOfCashUI;
    public GameObject logo;
    public GameObject audioButton;
    [Header("Level Select")]
    public GameObject[] lockInfo;
    public GameObject levelSelectImage;
    public Image[] courseImages;
    [Space(20f)]
    public GameObject levelSelectText;
    public Text[] courseNames;
    [Header("Sound")]
    public AudioClip[] audioClips;
    [Header("Code Enter")]
    public Transform codeDisplay;
    public GameObject[] codeItems;
    public float codeX;
    private float startCodeX;
    /// <summary>
    /// Counts spawned symbols and is capped by maxCodeLength; it tracks objects, not the characters
    /// in codeString.
    /// </summary>
    public int codeLength;
    public AudioSource sound;

    /// <summary>
    /// Names the open panel: title, quitmenu, levelselect, shop, settings, credits, language, code,
    /// unlock or outofcash.
    /// </summary>
    private string state;
    public List<Transform> list_LevelButtons = new List<Transform>();

    /// <summary>
    /// 1-based stage chosen in SelectCourse, kept so UnlockStage knows what to charge for after the
    /// confirm panel.
    /// </summary>
    private int tempStage;

    private Animator fadeAnimator;

    public int maxCodeLength = 5;
    public string codeString = string.Empty;
    /// <summary>
    /// Symbol objects spawned by AddCodeItem, destroyed by ClearItems.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        sound = GetComponent<AudioSource>();

        courseSelectUI.SetActive(true);
        UIButtons.SetActive(true);
        levelSelectUI.SetActive(false);
        creditsUI.SetActive(false);
        quitUI.SetActive(false);
        shopUI.SetActive(false);
        settingsUI.SetActive(false);
        languageUI.SetActive(false);
        unlockUI.SetActive(false);
        outOfCashUI.SetActive(false);
        codeUI.SetActive(false);

        state = "title";

        // The coin label is found by its path under the Canvas and handed to IAPManager so later
        // coin changes can redraw it; if that object is renamed, Find returns null and this line
        // throws.
        IAPManager.instance.bankText = GameObject.Find("Canvas/Bank Info/Coin Text").GetComponent<Text>();
        IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");

        fadeAnimator = GameObject.Find("Canvas/Fade Image").GetComponent<Animator>();

        // Only the Desert and Space buttons get price tags, from stageCost[1] and stageCost[2];
        // stageCost[0] is never shown.
        Text txt = GameObject.Find("Button Desert/Lock Info Desert/Price Tag").GetComponent<Text>();
        txt.text = GameManager.instance.FormatNumber(GameManager.instance.stageCost[1], " ");

        txt = GameObject.Find("Button Space/Lock Info Space/Price Tag").GetComponent<Text>();
        txt.text = GameManager.instance.FormatNumber(GameManager.instance.stageCost[2], " ");

        // i is a 0-based stage index starting at 1 because lockInfo has no entry for the first
        // stage, so stage index 1 maps to lockInfo[0]; a stageLock of 0 means unlocked and hides
        // that lock info.
        for (int i = 1; i < GameManager.instance.maxStages; i++)
        {
            if (GameManager.instance.stageLock[i] == 0)
            {
                lockInfo[i - 1].SetActive(false);
            }
        }

        //Codes
        codeLength = 0;
        // Remembers where the first symbol goes so ClearItems can rewind codeX.
        startCodeX = codeX;
        codeString = string.Empty;

        // Coming back from a level reopens that stage's level select instead of the course list;
        // clearing the flag makes a later title load start at the course list.
        if (GameManager.instance.backFromGame)
        {
            SetupLevelSelect(GameManager.instance.currentStage);
        }
        GameManager.instance.backFromGame = false;

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape steps back one level: settings sub-panels return to settings, other panels to
            // the course list, and the course list opens the quit dialog. There is no case for
            // unlock, so Escape does nothing while the unlock panel is open.
            switch (state)
            {
                case "title":
                    ActivateQuitMenu();
                    break;
                case "quitmenu":
                    BackToMainMenu();
                    break;
                case "levelselect":
                    BackToMainMenu();
                    break;
                case "shop":
                    BackToMainMenu();
                    break;
                case "settings":
                    BackToMainMenu();
                    break;
                case "credits":
                    BackToSettings();
                    break;
                case "language":
                    BackToSettings();
                    break;
                case "code":
                    BackToSettings();
                    break;
                case "outofcash":
                    BackToMainMenu();
                    break;
            }
        }
        // D, a development build's key, wipes the saved game and remakes it, as the "JEB" code does.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D))
        {
            GameManager.instance.DeleteGame();
            GameManager.instance.LoadGame();
            IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        }
    }

    /// <summary>
    /// c is the 1-based stage number, or 999 for training; clicks are ignored unless the course
    /// list is showing.
    /// </summary>
    public void SelectCourse(int c)
    {
        if(state!= "title") {
            return;
        }

        // Training loads scene Training1 with currentStage 999, then execution continues to the
        // range check below, which skips 999 unless maxStages reaches it.
        if (c == 999) {
            sound.PlayOneShot(audioClips[1]);
            GameManager.instance.levelPrefix = "Training";
            GameManager.instance.currentLevel = 1;
            GameManager.instance.currentStage = 999;
            GameManager.instance.isTraining = true;
            SceneManager.LoadScene(GameManager.instance.levelPrefix + GameManager.instance.currentLevel.ToString());
        }

        if (c >= 1 && c <= GameManager.instance.maxStages)
        {  
            tempStage = c;
            GameManager.instance.isTraining = false;

            // stageLock uses 0 for unlocked and 1 for locked, and any other value does nothing; an
            // unlocked course sets the scene prefix LevelLoad uses, so course 2 takes
            // levelPrefixes[1].
            if (GameManager.instance.stageLock[c-1] == 0)
            {
                sound.PlayOneShot(audioClips[1]);
                GameManager.instance.levelPrefix = GameManager.instance.levelPrefixes[c-1];
                GameManager.instance.currentStage = c;
                SetupLevelSelect(c);
            }
            else if(GameManager.instance.stageLock[c - 1] == 1)
            {
                // A locked stage offers the unlock only when coins cover stageCost[c-1]; otherwise
                // the out-of-cash panel opens.
                if (GameManager.instance.coins >= GameManager.instance.stageCost[c - 1])
                {
                    OpenUnlock(c);
                }
                else if(GameManager.instance.coins < GameManager.instance.stageCost[c - 1])
                {
                    OpenOutOfCash();
                }
            }
        }
    }

    /// <summary>
    /// Takes the image and title from c, but level data, stars and locks from currentStage, so
    /// callers set currentStage to c first, as SelectCourse does and Start relies on.
    /// </summary>
    public void SetupLevelSelect(int c)
    {
        levelSelectImage.GetComponent<Image>().sprite = courseImages[c - 1].sprite;
        Text text = levelSelectText.GetComponent<Text>();
        text.text = courseNames[c - 1].text;
        text.color = courseNames[c - 1].color;

        courseSelectUI.SetActive(false);
        levelSelectUI.SetActive(true);
        UIButtons.SetActive(false);
        bankInfo.SetActive(false);
        state = "levelselect";

        GameManager.instance.LoadLevelData(GameManager.instance.currentStage);

        for (int p = 0; p < list_LevelButtons.Count; p++)
        {
            Transform levelButton = list_LevelButtons[p];

            int butId = levelButton.GetComponent<LevelButtonController>().buttonId;

            // Shown numbers continue across stages: if maxStageLevels were 20, button 3 of stage 2
            // reads (2-1)*20+3 = 23. butId is 1-based.
            int lev = ((GameManager.instance.currentStage-1) * GameManager.instance.maxStageLevels) + butId;
            levelButton.Find("Text").GetComponent<Text>().text = lev.ToString();

            Transform star1 = levelButton.Find("Star1");
            Transform star2 = levelButton.Find("Star2");
            Transform star3 = levelButton.Find("Star3");

            // All stars are hidden first so each button shows only this stage's count; a value
            // outside 1 to 3 leaves all three hidden.
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);

            switch (GameManager.instance.starsEarned[GameManager.instance.currentStage - 1, butId - 1])
            {
                case 1:
                    star1.gameObject.SetActive(true);
                    break;
                case 2:
                    star1.gameObject.SetActive(true);
                    star2.gameObject.SetActive(true);
                    break;
                case 3:
                    star1.gameObject.SetActive(true);
                    star2.gameObject.SetActive(true);
                    star3.gameObject.SetActive(true);
                    break;
            }

            // The lock image of each stage's first level is never changed here; levelLock 0 hides
            // the padlock and 1 shows it.
            if (butId > 1)
            {
                Transform lockImage = levelButton.Find("Lock Image");

                if (GameManager.instance.levelLock[GameManager.instance.currentStage - 1, butId - 1] == 0)
                {
                    lockImage.gameObject.SetActive(false);
                }
                else if (GameManager.instance.levelLock[GameManager.instance.currentStage - 1, butId - 1] == 1)
                {
                    lockImage.gameObject.SetActive(true);
                }
            }
            
        }
    }

    /// <summary>
    /// Flips audioEnabled between 1 and 0, saves, and uses it as the listener volume, so 1 plays at
    /// full volume and 0 mutes. audioButton is active exactly while muted. A value other than 0 or
    /// 1 is not flipped but is still used as the volume.
    /// </summary>
    public void SetAudio()
    {
        if (GameManager.instance.audioEnabled == 1)
        {
            audioButton.SetActive(true);
            GameManager.instance.audioEnabled = 0;
            GameManager.instance.SaveGame();
        }
        else if(GameManager.instance.audioEnabled == 0)
        {
            audioButton.SetActive(false);
            GameManager.instance.audioEnabled = 1;
            GameManager.instance.SaveGame();
        }
        AudioListener.volume = GameManager.instance.audioEnabled;
    }

    /// <summary>
    /// lev is the 1-based level within the current stage; a locked level only logs, though the
    /// click sound still plays.
    /// </summary>
    public void StartLevel(int lev)
    {
        sound.PlayOneShot(audioClips[1]);

        if (GameManager.instance.levelLock[GameManager.instance.currentStage - 1, lev - 1] == 0)
        {
            GameManager.instance.currentLevel = lev;
            StartCoroutine(LevelLoad());
        }
        else
        {
            Debug.Log("Locked!");
        }
        
    }

    /// <summary>
    /// Sets the fade bool and waits one second of scaled time before loading the scene named by
    /// prefix plus level number, so prefix Training with level 1 loads Training1.
    /// </summary>
    IEnumerator LevelLoad()
    {
        fadeAnimator.SetBool("fade", true);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(GameManager.instance.levelPrefix + GameManager.instance.currentLevel.ToString());
    }

    /// <summary>
    /// index is the 1-based stage; the panel is activated before the price label is looked up
    /// because GameObject.Find skips inactive objects.
    /// </summary>
    public void OpenUnlock(int index)
    {
        unlockUI.SetActive(true);
        Text txt = GameObject.Find("Unlock Stage UI/Panel/Price Text").GetComponent<Text>();
        txt.text = GameManager.instance.FormatNumber(GameManager.instance.stageCost[index-1], " ");
        state = "unlock";
    }

    public void OpenOutOfCash()
    {
        outOfCashUI.SetActive(true);
        state = "outofcash";
    }

    /// <summary>
    /// Charges for tempStage without rechecking coins, because SelectCourse opens this panel only
    /// when coins cover the cost. lockInfo[tempStage-2] follows Start's mapping, so stage 2 clears
    /// lockInfo[0].
    /// </summary>
    public void UnlockStage()
    {
        sound.PlayOneShot(audioClips[0]);
        GameManager.instance.stageLock[tempStage-1] = 0;
        GameManager.instance.coins -= GameManager.instance.stageCost[tempStage-1];
        GameManager.instance.SaveGame();
        lockInfo[tempStage - 2].SetActive(false);
        unlockUI.SetActive(false);

        IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        state = "title";
    }

    /// <summary>
    /// Adds one million coins, saves, and redraws the coin label.
    /// </summary>
    public void DEV_Million()
    {
        sound.PlayOneShot(audioClips[0]);
        GameManager.instance.coins += 1000000;
        GameManager.instance.SaveGame();
        IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
    }

    /// <summary>
    /// Price texts are set up on every opening, after shopUI is active: FindTextComponents runs
    /// before SetupPriceText.
    /// </summary>
    public void EnterShop()
    {
        if(state != "title")
        {
            return;
        }
        sound.PlayOneShot(audioClips[1]);
        shopUI.SetActive(true);
        courseSelectUI.SetActive(false);
        UIButtons.SetActive(false);
        state = "shop";

        IAPManager.instance.FindTextComponents();
        IAPManager.instance.SetupPriceText();

    }

    /// <summary>
    /// Maps coin-pack ids 1 to 4 to IAPManager purchases; any other id does nothing.
    /// </summary>
    public void Purchase(int productID)
    {
        switch (productID)
        {
            case 1:
                IAPManager.instance.BuyCoin1();
                break;
            case 2:
                IAPManager.instance.BuyCoin2();
                break;
            case 3:
                IAPManager.instance.BuyCoin3();
                break;
            case 4:
                IAPManager.instance.BuyCoin4();
                break;
        }
    }

    public void OpenSettings()
    {
        if (state != "title")
        {
            return;
        }
        sound.PlayOneShot(audioClips[1]);
        settingsUI.SetActive(true);
        courseSelectUI.SetActive(false);
        UIButtons.SetActive(false);
        bankInfo.SetActive(false);
        state = "settings";

        // audioButton is active exactly when audio is off, the same rule SetAudio keeps.
        if (GameManager.instance.audioEnabled == 0)
        {
            audioButton.SetActive(true);
        }
        else if (GameManager.instance.audioEnabled == 1)
        {
            audioButton.SetActive(false);
        }
    }

    /// <summary>
    /// The settings sub-panels have no state guard, so they open from whatever state is current.
    /// </summary>
    public void OpenCode()
    {
        sound.PlayOneShot(audioClips[1]);
        codeUI.SetActive(true);
        settingsUI.SetActive(false);
        state = "code";
    }

    public void OpenCredits()
    {
        sound.PlayOneShot(audioClips[1]);
        creditsUI.SetActive(true);
        settingsUI.SetActive(false);
        state = "credits";
    }

    public void OpenLanguage()
    {
        sound.PlayOneShot(audioClips[1]);
        languageUI.SetActive(true);
        settingsUI.SetActive(false);
        state = "language";
    }

    /// <summary>
    /// Saves the chosen language id and reloads the Title scene, so Start builds the menu again.
    /// </summary>
    public void SelectLanguage(string langPack)
    {
        GameManager.instance.languageId = langPack;
        GameManager.instance.SaveGame();

        SceneManager.LoadScene("Title");
    }

    /// <summary>
    /// Leaving code entry discards the symbols and typed string; every settings sub-panel is hidden
    /// whichever one was open.
    /// </summary>
    public void BackToSettings()
    {
        if (state == "code")
        {
            ClearItems();
        }
        sound.PlayOneShot(audioClips[1]);
        creditsUI.SetActive(false);
        languageUI.SetActive(false);
        settingsUI.SetActive(true);
        codeUI.SetActive(false);
        state = "settings";
    }

    /// <summary>
    /// Closes every course-list overlay and shows the course list and coin info; languageUI and
    /// codeUI are left as they are.
    /// </summary>
    public void BackToMainMenu()
    {
        sound.PlayOneShot(audioClips[1]);
        quitUI.SetActive(false);
        levelSelectUI.SetActive(false);
        UIButtons.SetActive(true);
        courseSelectUI.SetActive(true);
        shopUI.SetActive(false);
        creditsUI.SetActive(false);
        settingsUI.SetActive(false);
        unlockUI.SetActive(false);
        outOfCashUI.SetActive(false);
        bankInfo.SetActive(true);
        state = "title";
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Closes the quit dialog and returns to the course list, as BackToMainMenu does from this
    /// state.
    /// </summary>
    public void Continue()
    {
        sound.PlayOneShot(audioClips[1]);
        quitUI.SetActive(false);
        courseSelectUI.SetActive(true);
        UIButtons.SetActive(true);
        bankInfo.SetActive(true);
        state = "title";
    }

    /// <summary>
    /// Opens the quit dialog only from the course list; from there QuitGame exits and Continue
    /// closes it.
    /// </summary>
    public void ActivateQuitMenu()
    {
        if(state != "title")
        {
            return;
        }

        sound.PlayOneShot(audioClips[1]);
        quitUI.SetActive(true);
        courseSelectUI.SetActive(false);
        UIButtons.SetActive(false);
        bankInfo.SetActive(false);
        state = "quitmenu";
        
    }

    /// <summary>
    /// Spawns symbol id at codeX with y 3.05, then moves codeX 0.75 right, so starting at 0 the
    /// first three sit at 0, 0.75 and 1.5. Once maxCodeLength symbols are shown, further presses
    /// are ignored.
    /// </summary>
    public void AddCodeItem(int id)
    {
        if (codeLength < maxCodeLength)
        {
            GameObject newItem = Instantiate(codeItems[id]);
            newItem.transform.position = new Vector3(codeX, 3.05f, 0f);
            codeX += 0.75f;
            codeLength++;
            listItems.Add(newItem);
        }

    }

    /// <summary>
    /// Builds the string EnterCode matches; unlike AddCodeItem it has no length cap.
    /// </summary>
    public void AddCodeString(string chr)
    {
        codeString += chr;
    }

    /// <summary>
    /// Matches the typed string exactly: CCB adds one million coins and saves, while JEB deletes
    /// the save, loads it back and redraws coins. Any string then clears the entry and returns to
    /// settings.
    /// </summary>
    public void EnterCode()
    {
        switch (codeString)
        {
            case "CCB":
                GameManager.instance.coins += 1000000;
                IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
                sound.PlayOneShot(audioClips[0]);
                GameManager.instance.SaveGame();
                break;
            case "JEB":
                GameManager.instance.DeleteGame();
                sound.PlayOneShot(audioClips[2]);
                GameManager.instance.LoadGame();
                IAPManager.instance.bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
                break;
        }
        ClearItems();
        BackToSettings();
    }

    /// <summary>
    /// Destroys the spawned symbols and resets the count, position and string, but only when at
    /// least one symbol exists, so a string typed without symbols survives.
    /// </summary>
    public void ClearItems()
    {
        //Clear what's in the list
        if (listItems.Count > 0)
        {
            //Clean out stuffs.
            foreach (GameObject obj in listItems)
            {
                Destroy(obj);
            }
            listItems.Clear();

            codeLength = 0;
            codeX = startCodeX;
            codeString = string.Empty;
        }
    }
}
