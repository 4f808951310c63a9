/*
 * Keeps the HUD canvas in step with the game each frame. During play, Update rewrites the coin,
 * bux, rate, key, population and build labels from Player and City, enables the build button while
 * construction is under a per-level cap, fades the floating text, samples FPS once a second and
 * pulses any button whose attract flag is set. The static Show* methods open one overlay menu at a
 * time: each instantiates a prefab, or reuses one held in menuCache, under this canvas, records it
 * in showingMenu and hides the buttons. City progression runs from LevelButtonTapped through the
 * HandleNextCityDlg and HandleKeysDlg dialog callbacks. NumSuffix and PreSufStr split large
 * numbers into a short mantissa and a suffix through shared static state. Every static helper
 * dereferences instance, so Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

/// <summary>
/// Start and LateUpdate also run in the editor, so ScaleCanvas reshapes the canvas while editing;
/// Update and UpdatePop return early when not playing.
/// </summary>
[ExecuteInEditMode]
public class Hud : MonoBehaviour
{
    // pooper
    public TMPro.TextMeshProUGUI cnameText;
    /// <summary>
    /// Filled from PopStr by UpdatePop, which Update calls every frame.
    /// </summary>
    public TMPro.TextMeshProUGUI popText;

    // coins
    public TMPro.TextMeshProUGUI coinText;

    // bux
    public TMPro.TextMeshProUGUI buxText;

    // earnRate
    public TMPro.TextMeshProUGUI earnText;

    // suggested build
    public TMPro.TextMeshProUGUI buildText;

    // floating text
    public TMPro.TextMeshProUGUI floatText;

    // city lvl
    public TMPro.TextMeshProUGUI lvlText;

    // fps
    public TMPro.TextMeshProUGUI fpsText;

    // keys
    public TMPro.TextMeshProUGUI keyText;

    // Boosts
    public GameObject boostTimeBG;
    public GameObject pigCountBG;
    /// <summary>
    /// Active only while a boost has time left or is infinite; Update copies its active state onto
    /// boostTimeBG.
    /// </summary>
    public TMPro.TextMeshProUGUI boostTimeText;
    public TMPro.TextMeshProUGUI pigCountText;

    // lvlbar
    public RectTransform lvlBarFill;

    // Auto bar
    public RectTransform autoBarFill;
    /// <summary>
    /// Hidden when UpdateAutoBar receives exactly 0, and shown for any other value.
    /// </summary>
    public GameObject autoBarBGGO;

    /// <summary>
    /// Captured in Start so UpdatePop can restore the bar colour after turning it green at the
    /// population limit.
    /// </summary>
    private Color origLvlFillColor;
    
    // Explicit buttons

    // LevelButton
    Sprite origLevelButtonSprite;
    /// <summary>
    /// Both originals are captured in Start; the buttons switch between the completed sprites and
    /// these through overrideSprite, and the base sprite itself is never changed.
    /// </summary>
    Sprite origMissionButtonSprite;

    /// <summary>
    /// Only the sprite of this Image is used, as the level button's override once the population
    /// limit is reached.
    /// </summary>
    public Image competedLevelButtonImage;
    public Image completedMissionButtonImage;
    

    // buttons
    public Button levelButton;
    public Button keyButton;
    public Button buxButton;
    public Button upgradesButton;
    public Button boostsButton;
    public Button missionButton;
    public Button menuButton;
    public Button buildButton;
    public Button pigButton;
    public Button tutorialButton;

    // m
    private RectTransform canvasRT;
    private RectTransform floatRT;
    /// <summary>
    /// Set to DateTime.Now ticks every time HideButtons runs, whether it hides or shows the
    /// buttons.
    /// </summary>
    public long lastToggleTicks = 0;

    // menu being shown (if any)
    public GameObject showingMenu; 

    //
    // Make button attract if games think the player should tap it
    //
    bool attractMission = false;
    /// <summary>
    /// Each flag is set by its Set*Attract method; Update calls NBUtils.Attract every frame while a
    /// flag is true, and clearing a flag through its setter calls UnAttract once.
    /// </summary>
    bool attractLvl = false;
    bool attractBuild = false;
    bool attractUpgrades = false;
    bool attractKeys = false;

    //
    // used by NumSuffix(), since NOC is horribly expensive
    //
    static string suf;
    /// <summary>
    /// NumSuffix and PreSufStr overwrite both fields on every call, so they only ever hold the last
    /// computed value.
    /// </summary>
    static int noc;

    /// <summary>
    /// Assigned in Awake and again in Start; every static method reads it, so none of them work
    /// before a Hud has woken.
    /// </summary>
    public static Hud instance;

    // fps tracking
    Dictionary<string,GameObject> menuCache = new Dictionary<string,GameObject>();
    /// <summary>
    /// Frames counted since lastFrameCalc; the count is reset each time FPS is sampled.
    /// </summary>
    private int fCount = 0;
    /// <summary>
    /// DateTime ticks at the start of the current FPS sampling window.
    /// </summary>
    private long lastFrameCalc;
    /// <summary>
    /// Stays at 30 until the first one-second sample replaces it.
    /// </summary>
    public static float avgFPS = 30;

    // phone x
    public static float BotHudHeight = 0;

    /// <summary>
    /// Unity runs Awake before any Start, so other components can use the static helpers from their
    /// own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Always returns false, so the iPhone X offsets in Start and the 0.975 vertical squash in
    /// ScaleCanvas are never applied.
    /// </summary>
    static public bool isiPhoneX()
    {
        return false;
    }

    // Use this for initialization
    void Start()
    {
        // Needs a Canvas on this same GameObject; canvasRT is that canvas's RectTransform.
        Canvas hud = gameObject.GetComponent<Canvas>();
        canvasRT = hud.gameObject.GetComponent<RectTransform>();
        
        floatRT = floatText.GetComponent<RectTransform>();
        // Sets the canvas size and scale before the rects below are measured.
        ScaleCanvas();

        instance = this;

        // cache coin label
        coinText.text = CoinStr();
        buxText.text = BuxStr();
        earnText.text = RateStr();

        // Requires an Image component on the level bar fill object.
        origLvlFillColor = lvlBarFill.gameObject.GetComponent<Image>().color;

        origLevelButtonSprite = levelButton.image.sprite;
        origMissionButtonSprite = missionButton.image.sprite;

        // Opens the first FPS window; Update samples once at least one second of ticks has passed.
        lastFrameCalc = System.DateTime.Now.Ticks;

        // take screen size, not width, because of iphone 
        Rect cameraRect = NBUtils.RectTransformToScreenSpace(canvasRT);

        Debug.Log("ScreenPixelRect: " + cameraRect);

        // get button height
        Rect btnRect = NBUtils.RectTransformToScreenSpace(buildButton.GetComponent<RectTransform>());
        Debug.Log("BtnPixelRect: " + btnRect);
        // Converts the build button's height to screen pixels by the canvas-to-screen ratio; for
        // example, a 100-pixel button on a canvas rect 2000 high with Screen.height 1000 gives 100
        // × 1000 / 2000 = 50.
        BotHudHeight = (btnRect.height * Screen.height) / cameraRect.height;
        
        Debug.Log("BotHudHeight: " + BotHudHeight);
        Debug.Log("Screen width: " + Screen.width);

        // adjust for iphone x otherwise the coins and build class are cut off
        if (Application.isPlaying && isiPhoneX())
        {
            // Moves the coin label down 10 and the build button up 20 in anchored canvas units.
            RectTransform rt = coinText.gameObject.GetComponent<RectTransform>();
            Vector2 pos = rt.anchoredPosition;
            pos.y -= 10;
            rt.anchoredPosition = pos;

            rt = buildButton.gameObject.GetComponent<RectTransform>();
            pos = rt.anchoredPosition;
            pos.y += 20;
            rt.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// Only removes the dictionary entries and does not destroy the cached menu objects; the next
    /// cached Show* call instantiates a fresh prefab.
    /// </summary>
    public static void ClearMenuCaches()
    {
        instance.menuCache.Clear();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// On the frame a touch begins, it tests that touch's fingerId; for touches in any other phase,
    /// and with no touches, it falls back to the parameterless check, which tests the mouse
    /// pointer.
    /// </summary>
    public static bool IsPointerOverUI()
    {
        // hack to fix no event system bug
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return true;
                }
                return false;
            }
        }

        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Opens the shop through ShowIAPShop, which does nothing if a menu is already showing.
    /// </summary>
    public void BuxButtonTapped()
    {
        ShowIAPShop();
    }

    /// <summary>
    /// Only stores the flag; the pulsing itself happens in Update, and turning it off stops an
    /// active pulse at once.
    /// </summary>
    public void SetKeysAttract(bool attract)
    {
        attractKeys = attract;
        if (attract == false)
        {
            NBUtils.UnAttract(keyButton.gameObject);
        }
    }

    public void SetMissionAttract(bool attract)
    {
        // Unlike the other setters, this one also swaps the mission button sprite immediately.
        missionButton.image.overrideSprite = attract ? completedMissionButtonImage.sprite : origMissionButtonSprite;
        attractMission = attract;
        if (attract == false)
        {
            // stop attract if active
            NBUtils.UnAttract(missionButton.gameObject);
        }
    }

    public void SetLvlAttract(bool attract)
    {
        attractLvl = attract;
        if (attract == false)
        {
            // stop attract if active
            NBUtils.UnAttract(levelButton.gameObject);
        }
    }

    public void SetBuildAttract(bool attract)
    {
        attractBuild = attract;
        if (attract == false)
        {
            // stop attract if active
            NBUtils.UnAttract(buildButton.gameObject);
        }
    }
    public void SetUpgradesAttract(bool attract)
    {
        attractUpgrades = attract;
        if (attract == false)
        {
            // stop attract if active
            NBUtils.UnAttract(upgradesButton.gameObject);
        }
    }

    // phone bezel aspect calc
    void ScaleCanvas()
    {
        // orthographicSize × aspect gives half the visible world width; the canvas is fixed at 800
        // units wide, and its height comes from the aspect through integer division. For
        // orthographicSize 10 at 1080×1920, that is width 5.625, size (800, 1422) and scale 11.25
        // / 800 ≈ 0.01406.
        float camHeight = Camera.main.orthographicSize * Screen.width / Screen.height;
        canvasRT.sizeDelta = new Vector2(800, 800 * Screen.height / Screen.width);

        float s = camHeight * 2 / 800;
        canvasRT.transform.localScale = new Vector3(s, s * (isiPhoneX() ? 0.975f : 1f), s);
    }

    /// <summary>
    /// The world position becomes a 0–1 viewport point, which is multiplied by the canvas size, so
    /// the label position is in canvas units from the bottom-left corner; Update then fades and
    /// raises it.
    /// </summary>
    public static void FloatText(string text, Vector3 pos)
    {
        instance.floatText.text = text;
        Vector3 viewp = Camera.main.WorldToViewportPoint(pos);
        Vector3 hudPos = new Vector3(viewp.x * instance.canvasRT.sizeDelta.x,
                                     viewp.y * instance.canvasRT.sizeDelta.y,
                                     0);


        instance.floatRT.anchoredPosition = new Vector2(hudPos.x,
                                                        hudPos.y);
        instance.floatText.alpha = 1.0f;

        instance.floatRT.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reflects the interactable state that Update recomputes every frame.
    /// </summary>
    public static bool IsBuildEnabled()
    {
        return instance.buildButton.interactable;
    }

    // Update is called once per frame
    void Update()
    {
        // In edit mode none of the game state is read, because this component also runs outside
        // play.
        if (!Application.isPlaying)
        {
            return;
        }

        // cityNames is indexed from zero while cityLvl starts at 1, so cityLvl must stay between 1
        // and the array's length.
        cnameText.text = City.cityNames[Player.cityLvl - 1];
               
        coinText.text = CoinStr();

        buxText.text = BuxStr();

        earnText.text = RateStr();

        keyText.text = KeyStr();

        UpdatePop();

        buildText.text = BuildStr();

        // The build cap cycles from 1 to 8 with the city level: level 1 allows 1, level 8 allows
        // 8, and level 9 allows 1 again. A missing City disables the button.
        if (City.instance != null && City.instance.constructionCount() < (Player.cityLvl-1)%8+1)
        {
            buildButton.interactable = true;
        }
        else
        {
            buildButton.interactable = false;
        }

        if (floatText.IsActive())
        {
            // Dividing by timeScale cancels game speed, so the text fades from alpha 1 to 0 and
            // rises 30 units per second over about one real second.
            floatText.alpha -= 1.0f * Time.deltaTime / Time.timeScale;
            floatRT.Translate(0, 30.0f * Time.deltaTime / Time.timeScale, 0);
            if (floatText.alpha <= 0.0f)
            {
                floatText.gameObject.SetActive(false);
            }
        }

        fCount++;

        // At tutorial step 2 the build flag is set directly each frame; at step 3 the setter
        // clears it and stops the pulse.
        int tutStep = Player.tutStep;
		if (tutStep == 2)
		{
			attractBuild = true;
		}
        else if (tutStep == 3)
        {
            SetBuildAttract(false);
        }

        // update FPS on each sec
        if (System.DateTime.Now.Ticks - lastFrameCalc >= TimeSpan.TicksPerSecond)
        {
            // Frames divided by the elapsed seconds: 62 frames over 10,200,000 ticks (1.02 s)
            // gives about 60.8, shown as "61 FPS".
            avgFPS = fCount * (float)TimeSpan.TicksPerSecond / (System.DateTime.Now.Ticks - lastFrameCalc);

            fpsText.text = Mathf.RoundToInt(avgFPS) + " FPS";

            lastFrameCalc = System.DateTime.Now.Ticks;
            fCount = 0;
        }

        // attract handling
        if (attractKeys)
        {
            // The attract call is repeated every frame for as long as the flag stays true.
            NBUtils.Attract(keyButton.gameObject, true, 0);
        }

        if (attractMission)
        {
            NBUtils.Attract(missionButton.gameObject, true, 0);
        }

        if (attractLvl)
        {
            NBUtils.Attract(levelButton.gameObject, true, 0);
        }

        if (attractBuild)
        {
            NBUtils.Attract(buildButton.gameObject, true, 0);
        }

        if (attractUpgrades)
        {
            NBUtils.Attract(upgradesButton.gameObject, true, 0);
        }

        // boost time
        if (Player.boostLeft > 0 || Player.infinite) 
        {
            boostTimeText.gameObject.SetActive(true);
            // An infinite boost shows "2x" instead of a countdown.
            boostTimeText.text = Player.infinite ? "2x" : NBUtils.secondsToString((long)Player.boostLeft);
        } 
        else 
        {
            boostTimeText.gameObject.SetActive(false);
        }

        // The background always follows the text's own active flag, so the two appear and hide
        // together.
        boostTimeBG.SetActive(boostTimeText.gameObject.activeSelf);

        // The same mantissa-plus-suffix format as the other counters, using the short suffix.
        pigCountText.text = PreSufStr(Player.pig) + NumSuffix(Player.pig);

        // save and quit on back
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            // Escape saves and quits only when no HUD menu and no dialog are open.
            if (showingMenu == null && NavController.CurrentDialog() == null) 
            {
                Player.Save();
                Application.Quit ();
            }
        }
    }

    /// <summary>
    /// Unlike PopStr, this method reads City.instance without a null check, so a City must exist
    /// during play.
    /// </summary>
    public void UpdatePop()
    {
        if (!Application.isPlaying) return;

        // Pooper
        popText.text = PopStr();

        // Cvlvel
        lvlText.text = Player.cityLvl.ToString();

        // Lvl Bar
        lvlBarFill.anchorMax = new Vector2(Mathf.Min (1, (float)(City.instance.GetPopulation() / City.popLimits[Player.cityLvl-1])), 1);
        // At or above the current level's population limit, the bar turns green and the completed
        // sprite shows. The level button pulses only on city 1 before any keys have been earned or
        // spent.
        if (City.instance.GetPopulation() >= City.popLimits[Player.cityLvl-1])
        {            
            // Make Bar Green when done
            lvlBarFill.gameObject.GetComponent<Image>().color = Color.green;

            levelButton.image.overrideSprite = competedLevelButtonImage.sprite;

            if (Player.keys == 0 && Player.keysSpent == 0 && Player.cityLvl == 1)
            {
                SetLvlAttract(true);
            }
        }
        else
        {
            // Below the limit, the attract flag, colour and sprite are reset every frame, which
            // undoes the green state if population falls.
            SetLvlAttract(false);
            lvlBarFill.gameObject.GetComponent<Image>().color = origLvlFillColor;
            levelButton.image.overrideSprite = origLevelButtonSprite;
        }
    }

    /// <summary>
    /// Exactly 0 hides the bar and collapses its fill to zero width. Any other value shows the bar
    /// with the fill width capped at 1.
    /// </summary>
    public void UpdateAutoBar(float percent)
    {
        if (percent == 0)
        {
            // deactivate auto bar
            autoBarBGGO.SetActive(false);
            autoBarFill.anchorMax = new Vector2(0, autoBarFill.anchorMax.y);
        }
        else
        {
            // show auto bar
            autoBarBGGO.SetActive(true);

            // set percent done
            autoBarFill.anchorMax = new Vector2(Mathf.Min(1, percent), autoBarFill.anchorMax.y);
        }
    }

    /// <summary>
    /// UpdatePop rewrites this label from Player.cityLvl every frame during play, so this value
    /// only lasts until then.
    /// </summary>
    public void SetCityLvl(int lvl)
    {
        lvlText.text = lvl.ToString();
    }

    /// <summary>
    /// Rescaling every frame lets the canvas follow resolution or orientation changes, in play and
    /// in the editor.
    /// </summary>
    void LateUpdate()
    {
        ScaleCanvas();
    }

    // -------------
    // Button Text update methods
    // -------------

    string PopStr()
    {
        // The text uses TextMeshPro rich text: sprite 0 is the icon, and the size and colour tags
        // style the suffix. With no City, it shows zero.
        if (City.instance == null)
        {
            return "<sprite=0>0";
        }
        return "<sprite=0>" + PreSufStr(City.instance.GetPopulation()) + "<size=-10><color=#6282a3>" + NumSuffix(City.instance.GetPopulation());
    }

    string CoinStr()
    {
        // Coins use the long suffix words, such as "Million", instead of single letters.
        return "<sprite=1>" + PreSufStr(Player.coins) + "<size=-10><color=#6282a3>" + NumSuffix(Player.coins, true);
    }

    string BuxStr()
    {
        return "<b><color=#999999>+</color></b>  <sprite=2>" + PreSufStr(Player.bux) + NumSuffix(Player.bux);
    }

    string RateStr()
    {
        // Held and spent keys are added and shown as a percent; for example, 3 held plus 2 spent
        // gives "(+5%)". The rate is multiplied by timeScale so the label follows game speed.
        int keybonus = Mathf.RoundToInt((float)Player.keys + (float)Player.keysSpent);
        return
        PreSufStr(Player.earnRate * Time.timeScale) + 
        "<color=#6282a3>" + NumSuffix(Player.earnRate * Time.timeScale) + "<size=-6>/sec" +
        (keybonus > 0 ? "<color=#008331FF> <cspace=-1>(+" + keybonus.ToString("n0") + "%)" : string.Empty);
    }

    string KeyStr()
    {
        if (City.instance == null)
        {
            return "+0";
        }
        return "+" + City.instance.KeysEarned();
    }

    string BuildStr()
    {
        if (City.instance == null)
        {
            // The text shown while no City exists.
            return "<sprite=1>1,000";
        }
        // A city with no lot levels asks the player to buy land instead of showing a count.
        if (City.instance.totalLotLvls == 0)
        {
            return "<color=#ff3a2b>Buy Land!";
        }
        // Remaining builds are the level cap minus current construction, floored at 0: at level 10
        // the cap is 2, so one construction shows "Build: 1".
        return "Build: " + Mathf.Max(0, ((Player.cityLvl - 1) % 8 + 1) - City.instance.constructionCount());
    }

    // -------------
    // Button logic methods
    // -------------

    public void HideButtons(bool hide = true)
    {
        // Touches are cleared only when hiding, and before the buttons are deactivated.
        lastToggleTicks = System.DateTime.Now.Ticks;

        if (hide && TouchCamera.instance != null)
        {
            TouchCamera.instance.ClearTouches();
        }

        levelButton.gameObject.SetActive(!hide);
        keyButton.gameObject.SetActive(!hide);
        buxButton.gameObject.SetActive(!hide);
        upgradesButton.gameObject.SetActive(!hide);
        boostsButton.gameObject.SetActive(!hide);
        missionButton.gameObject.SetActive(!hide);
        menuButton.gameObject.SetActive(!hide);
        buildButton.gameObject.SetActive(!hide);
        pigButton.gameObject.SetActive(!hide);
        // The tutorial button shows only while tutStep is between 0 and TutorialFocus.LastTutStep
        // and the buttons are not hidden.
        tutorialButton.gameObject.SetActive(Player.tutStep >= 0 && Player.tutStep <= TutorialFocus.LastTutStep && !hide);

        if (hide == false)
        {
            // On showing, the mission button is hidden again when no mission remains, overriding
            // the SetActive call above.
            if (MissionDefs.CurrentMission() == null)
            {
                missionButton.gameObject.SetActive(false);
            }
            NBSoundManager.PlaySound("Close");
        }
    }

    /// <summary>
    /// Does nothing while another menu is open. Otherwise it runs the build button's release
    /// handler first, then picks the empty, special or regular focus prefab from the lot's state.
    /// </summary>
    public static void ShowBuildingFocus(Lot lot)
    {
        Debug.Log("Hud.ShowBuildingFocus()");

        if (instance.showingMenu != null) return;

        // mimic build button press
        instance.buildButton.gameObject.GetComponent<BuildButton>().OnButtonUp();

        if (lot.IsEmpty())
            {
                GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/EmptyFocus")) as GameObject;
                menu.transform.SetParent(instance.gameObject.transform, false);
                menu.GetComponent<EmptyFocus>().SetLot(lot);
            }
            else if (lot.IsSpecial())
            {
                GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Special Building Focus")) as GameObject;
                menu.transform.SetParent(instance.gameObject.transform, false);
                menu.GetComponent<SpecialBuildingFocus>().SetLot(lot);
            }
            else
            {
                GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Building Focus")) as GameObject;
                menu.transform.SetParent(instance.gameObject.transform, false);
                menu.GetComponent<BuildingFocus>().SetLot(lot);
            }

            instance.HideButtons();
    }

    public void HandleTutorialButton()
    {
        ShowCurrentTutStep();
    }

    /// <summary>
    /// Unlike the other Show* methods, this one replaces an open menu by destroying it immediately
    /// rather than returning early.
    /// </summary>
    public static void ShowCurrentTutStep()
    {
        if (instance.showingMenu != null)
        {
            DestroyImmediate(instance.showingMenu);
        }

        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/TutFocus")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        instance.HideButtons();
    }

    //
    // orig means showing the orriginal first building for the first time do not let them open categories!
    //
    public static void ShowBuildingShop(bool lockedCat, bool orig=false, DSO startDSO = null)
    {
        // lockedCat, orig and startDSO are passed unchanged to BuildingShop.InitCategory.
        Debug.Log("Hud.ShowBuildingShop("+lockedCat+")");

        if (instance.showingMenu != null) return;   
        
        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Building Shop")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        // send market def to BuildingShop
        menu.GetComponent<BuildingShop>().InitCategory(lockedCat, orig, startDSO);

        instance.HideButtons();
    }

    /// <summary>
    /// When IAP is unavailable, only a dialog is shown, showingMenu stays null and the buttons
    /// remain visible.
    /// </summary>
    public static void ShowIAPShop()
	{               
        if (instance.showingMenu != null) return;

        // if not available display an alert and return
        if (!NBUnityIAPManager.IsAvailable())
        {
            NavController.ShowDialog("Shop Closed", "The shop is currently unavailable. Please try again later!");
        }
        else
        {
            GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/ShopMenu")) as GameObject;
            menu.transform.SetParent(instance.gameObject.transform, false);

            instance.HideButtons();
        }
	}

    public static void ShowMissionFocus(DSO m)
    {
        Debug.Log("Hud.ShowMissionFocus()");

        if (instance.showingMenu != null) return;
        
        // Instantiates the prefab, parents it to this canvas without keeping its world position,
        // and passes the mission on before the buttons are hidden.
        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/MissionFocus")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);
        menu.GetComponent<MissionFocus>().SetMission(m);

        instance.HideButtons();
    }

    public static void ShowMainMenu()
    {
        Debug.Log("Hud.ShowMainMenu()");

        if (instance.showingMenu != null) return;

        // This and the next several Show* methods share one pattern: return if a menu is open,
        // instantiate the prefab into showingMenu and hide the buttons.
        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/MainMenu")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        instance.HideButtons();
    }

    public static void ShowCloudMenu()
    {
        Debug.Log("Hud.ShowCloudMenu()");

        if (instance.showingMenu != null) return;

        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/CloudMenu")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        instance.HideButtons();
    }

    public static void ShowBoostMenu()
    {
        Debug.Log("Hud.ShowBoostMenu()");

        if (instance.showingMenu != null) return;

        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/BoostMenu")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        instance.HideButtons();
    }

    public static void ShowPrestigeMenu()
    {
        Debug.Log("Hud.ShowPrestigeMenu()");

        if (instance.showingMenu != null) return;

        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/KeyCollectMenu")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);

        instance.HideButtons();
    }

    public static void ShowUpgradeList(bool repop = false)
    {
        // With repop set, this may replace an open menu. The open menu is only deactivated, not
        // destroyed, so a cached menu can be reactivated later.
        if (instance.showingMenu != null && repop == false) return;

        // reset upgrade Made on entry
        UpgradeList.upgradeMade = false;

        // cache normal menu
        if (instance.showingMenu != null)
        {
            instance.showingMenu.SetActive(false);
        }

        if (instance.menuCache.ContainsKey("Upgrades"))
        {
            // The cached list is reused as it is; Populate(false) runs only when the list is first
            // created.
            instance.showingMenu = instance.menuCache["Upgrades"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu =
                Instantiate(Resources.Load("Prefabs/Upgrade List")) as GameObject;
            menu.GetComponent<UpgradeList>().Populate(false);
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["Upgrades"] = menu;
        }

        instance.HideButtons();
        NBSoundManager.PlaySound("CityHall");
    }

    /// <summary>
    /// Always replaces whatever menu is open, loading the same prefab as ShowUpgradeList but
    /// populating it with true and caching it under its own key.
    /// </summary>
    public static void ShowEpicUpgradeList()
    {
        if (instance.showingMenu != null)
        {
            instance.showingMenu.SetActive(false);
        }

        if (instance.menuCache.ContainsKey("EpicUpgrades"))
        {
            instance.showingMenu = instance.menuCache["EpicUpgrades"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu =
                Instantiate(Resources.Load("Prefabs/Upgrade List")) as GameObject;
            menu.GetComponent<UpgradeList>().Populate(true);
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["EpicUpgrades"] = menu;
        }

        instance.HideButtons();
        NBSoundManager.PlaySound("CityHall");
    }

    public static void ShowBankList()
    {
        if (instance.showingMenu != null) return;
        // Bank, car, plane and boat lists are each created once and reactivated from menuCache
        // afterwards.
        if (instance.menuCache.ContainsKey("BankList"))
        {
            instance.showingMenu = instance.menuCache["BankList"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Bank List")) as GameObject;
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["BankList"] = menu;
        }
        instance.HideButtons();

        NBSoundManager.PlaySound("Bank");
    }

    public static void ShowCarList()
    {
        if (instance.showingMenu != null) return;
        if (instance.menuCache.ContainsKey("Cars"))
        {
            instance.showingMenu = instance.menuCache["Cars"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Car List")) as GameObject;
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["Cars"] = menu;
        }

        instance.HideButtons();
        NBSoundManager.PlaySound("Horn");
    }

    public static void ShowPlaneList()
    {
        if (instance.showingMenu != null) return;

        if (instance.menuCache.ContainsKey("Planes"))
        {
            instance.showingMenu = instance.menuCache["Planes"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Plane List")) as GameObject;
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["Planes"] = menu;
        }

        instance.HideButtons();

        // World 0 plays one sound, any higher world another, and a negative world number plays
        // none.
        if (City.WorldNum() == 0)
        {
            NBSoundManager.PlaySound("airport");
        }
        else if (City.WorldNum() > 0)
        {
            NBSoundManager.PlaySound("satellite");
        }
    }

    public static void ShowBoatList()
    {
        if (instance.showingMenu != null) return;

        if (instance.menuCache.ContainsKey("Boats"))
        {
            instance.showingMenu = instance.menuCache["Boats"];
            instance.showingMenu.SetActive(true);
        }
        else
        {
            GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Boat List")) as GameObject;
            menu.transform.SetParent(instance.gameObject.transform, false);
            instance.menuCache["Boats"] = menu;
        }
        instance.HideButtons();

        if (City.WorldNum() == 0)
        {
            NBSoundManager.PlaySound("ship");
        }
        else if (City.WorldNum() > 0)
        {
            NBSoundManager.PlaySound("rover");
        }
    }

    public static void ShowBuildingList()
    {
        if (instance.showingMenu != null) return;

        GameObject menu = instance.showingMenu = Instantiate(Resources.Load("Prefabs/Building List")) as GameObject;
        menu.transform.SetParent(instance.gameObject.transform, false);
        instance.HideButtons();
    }

    // -------
    // actions
    // -------    

    public void LevelButtonTapped()
    {
        // The current level's population target; popLimits is indexed from zero, like cityNames.
        double reqPop = City.popLimits[Player.cityLvl - 1];

        if (City.instance.GetPopulation() < reqPop)
        {
            NavController.ShowDialog("Insufficient Population", "You must reach a population of " + PreSufStr(reqPop) + " " + NumSuffix(reqPop, true) + " to advance to the next city!");
        }
        else
        {
            NBSoundManager.PlaySound("cheer");

            // On the last city, only a prestige message is shown; otherwise the dialog's second
            // button, index 1, calls HandleNextCityDlg.
            if (Player.cityLvl == City.popLimits.Length)
            {
                NavController.ShowDialog("Congratulations!",
                                         "You've made it through all " + City.popLimits.Length + " cities! Prestige to return to City 1!");
            }
            else
            {
                NavController.ShowDialog("Congratulations!",
                                          "You've reached the population needed to advance to the next city!",
                                          "Cancel", "Next City", HandleNextCityDlg);
            }
        }
    }

    public void HandleNextCityDlg(int btnIndex, DlgStub dlg)
    {
        // Only button index 1, "Next City", advances; any other index leaves the state untouched.
        if (btnIndex == 1)
        {
            int max = City.popLimits.Length;
            bool finished = false;
            bool newWorld = false;
            int keys = 0;
            int startWorld = City.WorldNum();

            if (Player.cityLvl == max)
            {
                // all done
                finished = true;
                // Keys are counted, and the earn rate recorded, before cityLvl changes, because
                // both depend on the city being left.
                keys = City.instance.KeysEarned();
                Player.completions++;
            }

            // record past earn rate
            Player.pastEarnRates[Player.cityLvl.ToString()] = Player.earnRate * (1 + 0.002 * City.instance.bankLot.lotLvl);

            Player.cityLvl++;

            if (City.WorldNum() > startWorld)
            {
                newWorld = true;
            }

            // Moving past the last city wraps to city 1 and counts as a new world, like crossing
            // into a higher WorldNum.
            if (Player.cityLvl > max)
            {
                Player.cityLvl = 1; // go back to first city
                newWorld = true;
            }

            // starting coins
            Player.coins = Player.StartCoins[City.WorldNum()] * ((Player.cityLvl - 1) % 8 + 1);

            Player.earnRate = 0;
            if (newWorld)
            {
                Player.pastEarnRates.Clear();
            }

            UpgradeDefs.ClearCounts();
            City.instance.Advance();

            NavController.ClearCurrentDialog();

            if (finished)
            {
                // The keys count travels as the dialog's data, and HandleKeysDlg reads it back
                // when Collect is pressed.
                NavController.ShowDialog(string.Empty,
                                         "You earned <b>" + keys.ToString("n0") + " keys</b> by completing all " + max + " cities!",
                                         string.Empty, "Collect", HandleKeysDlg, keys, "key"); 
            }

        }
    }

    public void KeysButtonTapped()
    {
        ShowPrestigeMenu();     
    }

    void HandleKeysDlg(int btnIndex, DlgStub stub)
    {
        if (btnIndex == 1)
        {
            // stub.data must hold an int; it is the value HandleNextCityDlg passed in.
            Player.keys += (int)stub.data;

            // clear past earn rates
            Player.pastEarnRates.Clear();

            // Resets to world 0's starting coins at city 1, then opens the building shop with the
            // category locked.
            Player.coins = Player.StartCoins[0];

            Player.cityLvl = 1;
            Player.earnRate = 0;
            UpgradeDefs.ClearCounts();
            City.instance.Advance();

            ShowBuildingShop(true);

            NBSoundManager.PlaySound("cheer");
        }
    }

    /// <summary>
    /// Instance form of ClearMenuCaches, with the same effect of dropping references without
    /// destroying objects.
    /// </summary>
    public void ClearMenuCache()
    {
        menuCache.Clear();
    }

    public void MissionsButtonTapped()
    {
        if (MissionDefs.CurrentMission() == null)
        {
            NavController.ShowDialog("Missions Completed", "Congratulations, you've completed every mission!");
        }
        else
        {
            ShowMissionFocus(MissionDefs.CurrentMission());
        }
    }

    public void MenuButtonTapped()
    {
        NBSoundManager.PlaySound("Close");

        ShowMainMenu();
    }

    public void UpgradesButtonTapped()
    {
        if (instance.showingMenu != null) return;
        
        ShowUpgradeList();
    }

    public void BokehButtonTapped()
    {
        City.instance.ToggleBokeh();
    }

    public void BoostsButtonTapped()
    {
        ShowBoostMenu();
    }

    public void BuildButtonTapped()
    {
        Debug.Log("BuildButtonTapped()");

        // Taps are ignored while a menu is open, and only counted taps reach the building upgrade.
        if (instance.showingMenu != null) return;
        
        Player.taps++;
        City.instance.DoBuildingUpgrade();
    }

    public static string NumSuffix(double num, bool longVer = false)
    {
        suf = string.Empty;
        // The integer part of log10, divided by 3 with integer division: 2,500,000 has log10 ≈
        // 6.4, giving 6 / 3 = 2, so "M" or "Million". Values below a million give 0 or 1, so no
        // suffix, and groups beyond 10 also get none.
        noc = (int)Mathf.Log10((float)num) / 3;
        if (longVer)
        {
            switch (noc)
            {
                case 2:
                    suf = "Million";
                    break;
                case 3:
                    suf = "Billion";
                    break;
                case 4:
                    suf = "trillion";
                    break;
                case 5:
                    suf = "quadrillion";
                    break;
                case 6:
                    suf = "quintillion";
                    break;
                case 7:
                    suf = "sextillion";
                    break;
                case 8:
                    suf = "septillion";
                    break;
                case 9:
                    suf = "octillion";
                    break;
                case 10:
                    suf = "nonillion";
                    break;
            }
        }
        else 
        { 
            switch (noc)
            {
                case 2:
                    suf = "M";
                    break;
                case 3:
                    suf = "B";
                    break;
                case 4:
                    suf = "t";
                    break;
                case 5:
                    suf = "q";
                    break;
                case 6:
                    suf = "Q";
                    break;
                case 7:
                    suf = "s";
                    break;
                case 8:
                    suf = "S";
                    break;
                case 9:
                    suf = "o";
                    break;
                case 10:
                    suf = "n";
                    break;
            }
        }
        return suf;
    }

    public static string PreSufStr(double num)
    {
        // Uses the same group count as NumSuffix, so the two pair up: 2,500,000 becomes "2.50"
        // here and "M" there.
        noc = (int)Mathf.Log10((float)num) / 3;

        // Below a million, the whole number is shown with group separators, so 999,999 stays
        // "999,999".
        if (noc < 2) return num.ToString("n0");

        return (num / Mathf.Pow(10, noc * 3)).ToString("n2");
    }
}
