/*
 * Shows a focus panel for one city lot. It puts a spinning, drag-rotatable copy of the lot's
 * building model in the panel, along with stats and the actions that fit the lot's state. SetLot
 * must be called first: it stores the lot, builds the model and sets the header, and Start, Update
 * and every handler read that lot. Each frame Update reapplies the rotation, rebuilds the stats
 * text and recomputes which buttons are enabled. An empty lot offers buy-and-zone buttons, while a
 * built lot offers a bux upgrade, the historical lock, bulldozing and sharing; most actions end
 * with CloseTapped.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildingFocus : MonoBehaviour
{
    public GameObject modelPos; // Transform where model gets added
    public TextMeshProUGUI buildingNameText;
    public TextMeshProUGUI buildingLevelText;
    public TextMeshProUGUI buildingStatsText;
    public Button residentialButton;
    public Button serviceButton;
    public Button businessButton;
    public Button buxUpgradeButton;
    public Button bulldozeButton;
    public TextMeshProUGUI businessBtnText;
    public TextMeshProUGUI businessBtnTitle;
    public TextMeshProUGUI histBtnTxt;
    public TextMeshProUGUI residentialBtnText;
    public TextMeshProUGUI serviceBtnText;
    public TextMeshProUGUI buxUpgradePrice;
    public TextMeshProUGUI resPercentText;
    public TextMeshProUGUI busPercentText;
    public TextMeshProUGUI servPercentText;
    public Image investImage;
    public GameObject shareButtonGO;

    private GameObject bmodel;
    private Lot focusLot;

    /// <summary>
    /// Auto-spin is on until the model is first tapped, and nothing turns it back on, so one tap
    /// stops the idle spin for the rest of the panel's life.
    /// </summary>
    private bool rotateModel = true;
    private bool draggingModel;
    private Vector3 lastDragPoint;

    private Texture2D pendingScreenshot;

    /// <summary>
    /// Recomputed by SetLot from the lot's size and level; SetUpgradeBtnText displays it and
    /// BuxUpgradeTapped charges it.
    /// </summary>
    private int buxUpgradeCost = 1;

    // -------------------------------------------------------------------------
    void Start ()
    {
        // Relies on SetLot having already assigned focusLot, which happens when SetLot is called
        // between instantiation and the first frame.
        UpdateLotInfo();
    }

    // -------------------------------------------------------------------------
    void Update()
    {
        // Special lots get neither drag rotation nor auto-spin, so their model stays at the fixed
        // angle set in SetLot.
        if (!focusLot.IsSpecial())
        {
            if (Input.GetMouseButtonDown(0))
            { // if left button pressed...
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.gameObject != null)
                    {

                        Debug.Log("GameObject tapped: " + hit.transform.gameObject.name);

                        // A drag only starts when the press lands on the model or one of its
                        // children, hit through the enlarged BoxCollider that SetLot adds.
                        if (hit.transform.IsChildOf(bmodel.transform))
                        {
                            Debug.Log("BMODEL TAPPED!");
                            rotateModel = false;
                            draggingModel = true;
                            lastDragPoint = Input.mousePosition;
                        }
                        else
                        {
                            draggingModel = false;
                        }
                    }
                    else
                    {
                        draggingModel = false;
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (draggingModel)
                {
                    float dx = (Input.mousePosition - lastDragPoint).x;
                    // Turns the model by one degree per pixel of horizontal movement, with the
                    // sign flipped, then stores the new point so the next frame only applies that
                    // frame's change.
                    bmodel.transform.Rotate(Vector3.up, -dx);

                    lastDragPoint = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                draggingModel = false;
            }
        }

        // spinny spin
        if (rotateModel && bmodel != null && !focusLot.IsSpecial())
        {
            // Idle spin of 3 degrees per second, scaled by deltaTime so it does not depend on
            // frame rate.
            bmodel.transform.Rotate(Vector3.up, Time.deltaTime * 3);
        }

        // Stats text and button states are rebuilt every frame, so changes to earnings, demand or
        // balances show up while the panel is open.
        UpdateLotInfo();

        CheckUpgradeBtnEnabled();

        // back button support
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseTapped();
        }
    }

    // -------------------------------------------------------------------------
    public void SetLot(Lot lot)
    {
        focusLot = lot;

        Debug.Log("rawLotLvl: " + lot.rawLotLvl);

        // The cost is a size factor (4 for lots larger than 32, otherwise 1) times the integer
        // level band, lotLvl / 10 + 1. For example, a 64-size lot at level 25 costs 4 * (2 + 1) =
        // 12, and a 32-size lot at level 9 costs 1 * 1 = 1.
        buxUpgradeCost = ((focusLot.lotSize > 32) ? 4 : 1) * (focusLot.lotLvl / 10 + 1);
        
        var headerColor = lot.IsEmpty() ? RXUtils.GetColorFromHex(0x333333) : ZoneColors.TypeColor(lot.type);
        // Tints the Image on the name text's parent, which serves as the panel header.
        buildingNameText.transform.parent.gameObject.GetComponent<Image>().color = headerColor;

        string fabName = lot.IsEmpty() ? "Empty" : lot.buildingInfo["fab"] as string;

        Debug.Log("bfabname: " + fabName);

        if (lot.IsEmpty()) {
            var fabPath = "Prefabs/32xempty";
            // Every empty lot, large or small, uses the same empty-lot prefab; the lot size only
            // changes the scale chosen below.
            bmodel = Instantiate(Resources.Load(fabPath)) as GameObject;
            shareButtonGO.SetActive(false);
        } else {
            bmodel = Instantiate(Resources.Load("Prefabs/" + fabName)) as GameObject;
        }

        bmodel.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        // The collider is sized from the mesh when it is added, so its original height is saved
        // for scaling before the size is doubled to give the tap raycast in Update a larger
        // target.
        BoxCollider boxCollider = bmodel.GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<BoxCollider>();
        var modelBoundsHeight = boxCollider.size.y;
        Vector3 newSize = new Vector3(boxCollider.size.x * 2f, boxCollider.size.y * 2f, boxCollider.size.z * 2f);
        boxCollider.size = newSize;

foreach (var t in bmodel.GetComponentsInChildren<Transform>(true)) {
    // Moves the model and every child, inactive ones included, onto the UI layer so the panel's
    // rendering picks them up.
    t.gameObject.layer = LayerMask.NameToLayer("UI");
}

        bmodel.transform.SetParent(modelPos.transform, false);
        bmodel.transform.localPosition = Vector3.zero;
        // Starts the model turned 45 degrees; drags and the idle spin rotate it from there.
        bmodel.transform.Rotate(Vector3.up, -45);

        // Fits the larger of model height and lot size into 32 units. For example, a 64-size lot
        // with a 40-high model gives 32 / 64 = 0.5, and a 32-size lot with a 48-high model gives
        // 32 / 48 ≈ 0.67.
        float scale = 32.0f / ((modelBoundsHeight > lot.lotSize) ? modelBoundsHeight : lot.lotSize);

        if (focusLot.IsEmpty() && focusLot.lotSize > 32) {
            // Large empty lots keep their prefab scale instead of being shrunk by the formula.
            scale = 1;
        }
        
        bmodel.transform.localScale = new Vector3(scale, scale, scale);

        string bname =
            lot.IsEmpty() ? ((lot.lotSize > 32) ? "Empty Large " : "Empty Small ") + "Lot" : lot.buildingInfo["name"] as string;

        // A building whose fab key appears in Player.buildings gets a "(Special)" suffix on its
        // name.
        if (!lot.IsEmpty() && Player.buildings.ContainsKey((string) lot.buildingInfo["fab"])) {
            bname += " (Special)";
        }

        buildingNameText.text = bname;
        
        if (lot.IsEmpty()) {
            buildingLevelText.text = "FOR SALE";
        } else {
            buildingLevelText.text = "Level " + lot.lotLvl.ToString("n0");
        }

        // Empty lots play no sound; each of the listed zone types plays its own clip.
        if (lot.IsEmpty()) {

        } else if (lot.type == ZoneType.Residential) {
            NBSoundManager.PlaySound("Residential");
        } else if (lot.type == ZoneType.Business) {
            NBSoundManager.PlaySound("Business");
        } else if (lot.type == ZoneType.Service) {
            NBSoundManager.PlaySound("Service");
        } else if (lot.type == ZoneType.Bank) {
            NBSoundManager.PlaySound("Bank");
        } else if (lot.type == ZoneType.Power) {
            NBSoundManager.PlaySound("Power");            
        }

        // Fills the stats and button texts at once, so they do not wait for the next Update.
        UpdateLotInfo();

        if (lot.type == ZoneType.Residential) {
            Debug.Log("Residential Boost: " + UpgradeDefs.GetVar(UpgradeVar.ResEarnMult));
        } else if (lot.type == ZoneType.Business) {
            Debug.Log("Business Boost: " + UpgradeDefs.GetVar(UpgradeVar.BusEarnMult)); 
        } else if (lot.type == ZoneType.Service) {
            Debug.Log("Service Boost: " + UpgradeDefs.GetVar(UpgradeVar.ServEarnMult)); 
        }
    }

    // -------------------------------------------------------------------------
    void UpdateLotInfo()
    {
        // Empty lots show the three zone-purchase buttons. The historical toggle, bux upgrade and
        // bulldoze buttons are hidden because they only apply to built lots.
        if (focusLot.IsEmpty())
        {
            buildingStatsText.text = "Purchase this lot to allow construction and grow your city!";

            businessButton.gameObject.SetActive(true);
            residentialButton.gameObject.SetActive(true);
            serviceButton.gameObject.SetActive(true);
            histBtnTxt.transform.parent.gameObject.SetActive(false);

            // don't activate lvl upgrade buttons
            buxUpgradeButton.gameObject.SetActive(false);
            bulldozeButton.gameObject.SetActive(false);

            CheckUpgradeBtnEnabled();
        }
        else
        {

            // The per-second figure is multiplied by Time.timeScale so that it tracks the current
            // game speed.
            var earnStr = "<color=#555555>Earning:</color> " + Hud.PreSufStr(focusLot.EarningsForSeconds(1f) * Time.timeScale) + "<color=#555555>" + Hud.NumSuffix(focusLot.EarningsForSeconds(1f) * Time.timeScale, false) + "/sec</color>";

            // Demand is shown as an earnings percent of -10 per category step. For example, a
            // category of -2 displays "(+20% earnings)", and a category of 0 adds no percent at
            // all.
            int demand = -10 * City.DemandCatForZone(focusLot.type);

            earnStr += "\n<color=#555555>Demand:</color> " + City.DemandStringForZone(focusLot.type);

            if (demand != 0) {
                earnStr += " (" + (demand > 0 ? "+" : String.Empty) + demand + "% earnings)";
            }

            if (focusLot.buildingInfo.ContainsKey("boost")) {
                int bonus = (int) focusLot.buildingInfo["boost"];
                earnStr += "\n<color=#555555>Special Boost:</color><color=#008331FF> +" + bonus.ToString("n0") + "%</color>";
            }

            if (focusLot.buildingInfo.ContainsKey("dp")) {

            var curTime = System.DateTime.Now.Ticks;
            // DateTime ticks are 100 ns, so dividing by 1,000,000 gives tenths of a second,
            // truncated by the long division before it becomes a double. For example, 10 s elapsed
            // is 100,000,000 ticks, which gives 100; at level 5 that becomes 500, and dp = 0.5.
            double timeInvested = (curTime - focusLot.constructTime.Ticks) / 1000000L;

            // multiply by lvl.
            timeInvested *= (focusLot.lotLvl);

            double dp = timeInvested / 1000.0;

            // The "dp" entry in the building info is used as the label for this line.
            earnStr += "\n<color=#555555>" + focusLot.buildingInfo["dp"] + ":</color> " + Hud.PreSufStr(dp) + Hud.NumSuffix(dp, true);
            }

            buildingStatsText.text = earnStr;

            RefreshHistorical();
        }

        SetUpgradeBtnText();
    }

    // -------------------------------------------------------------------------
    void SetUpgradeBtnText()
    {
        if (focusLot.IsEmpty()) {
            double purchasePrice = City.LotPurchasePrice(focusLot);
            // Only the business button's title shows the purchase price, but all three zone
            // buttons charge the same price in BuildNewZone.
            businessBtnTitle.text = "Buy & Zone\n<sprite=1><color=#000000>" + Hud.PreSufStr(purchasePrice) + Hud.NumSuffix(purchasePrice, false);

            residentialBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Residential) + ">" + City.DemandStringForZone(ZoneType.Residential) + " Demand";
            businessBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Business) + ">" + City.DemandStringForZone(ZoneType.Business) + " Demand";
            serviceBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Service) + ">" + City.DemandStringForZone(ZoneType.Service) + " Demand";

            // The city fractions are floored after scaling. For example, 0.257 shows as "25% of
            // city".
            resPercentText.text = "<b>Residential</b>\n" + (Mathf.FloorToInt(City.instance.percentRes * 100f)).ToString() + "% of city";
            busPercentText.text = "<b>Business</b>\n" + (Mathf.FloorToInt(City.instance.percentBus * 100f)).ToString() + "% of city";
            servPercentText.text = "<b>Service</b>\n" + (Mathf.FloorToInt(City.instance.percentServ * 100f)).ToString() + "% of city";
        } else {
            buxUpgradePrice.text = "<sprite=2>" + buxUpgradeCost.ToString("n0");
        }
    }

    // -------------------------------------------------------------------------
    void CheckUpgradeBtnEnabled()
    {
        if (focusLot.IsEmpty()) {
            // The three zone buttons share one affordability test. When coins fall short of the
            // lot price, all three are disabled together and their demand labels drop to half
            // opacity.
            businessButton.interactable
                = Player.coins >= City.LotPurchasePrice(focusLot);
            residentialButton.interactable
                = serviceButton.interactable
                = businessButton.interactable;

            // ugly hide
            residentialBtnText.alpha = businessBtnText.alpha = serviceBtnText.alpha = businessButton.interactable ? 1f : 0.5f;
        } else {
            // Player.bux is rounded before the comparison, so a balance of 3.6 counts as 4 against
            // a cost of 4.
            buxUpgradeButton.interactable = System.Math.Round(Player.bux) >= buxUpgradeCost;
        }
    }

    // -------------------------------------------------------------------------
    public void BuxUpgradeTapped()
    {
        // The cost is deducted before the upgrade call; the button's interactable state is the
        // only affordability check on this path.
        Player.bux -= buxUpgradeCost;
        City.instance.DoBuildingUpgrade(true, focusLot, true);

        // update UI
        DestroyImmediate(bmodel);
        SetLot(focusLot);
    }

    // -------------------------------------------------------------------------
    public void BulldozeTapped()
    {
        NavController.ShowDialog(
            "Bulldoze Lot?",
            "Bulldozing this lot will make it empty, level 1 and require re-purchasing!",
            "Cancel", "Bulldoze",
            HandleBulldozeDialog);
    }

    // -------------------------------------------------------------------------
    void HandleBulldozeDialog(int btnIdx, DlgStub dlg)
    {
        // Only button index 1 bulldozes; any other index does nothing here.
        if (btnIdx == 1)
        {
            focusLot.historical = false;
            focusLot.MakeEmpty();
            focusLot.lotLvl = 1;

            Hud.instance.SetLvlAttract(false);

            // The size flag (lotSize > 32) tells the city whether a large or a small lot leaves
            // the owned count.
            City.instance.subtractLotFromOwnedCount(focusLot.lotSize > 32);

            Hud.instance.UpdatePop();

            // Saves right after the lot changes, before closing the panel.
            Player.Save();

            NBSoundManager.PlaySound("Bulldoze");

            CloseTapped();
        }
    }
    
    // -------------------------------------------------------------------------
    void RefreshHistorical()
    {
        if (focusLot.IsEmpty()) {
            histBtnTxt.transform.parent.gameObject.SetActive(false);
        } else {
            // The sprite index shows whether the lot is currently locked as historical: 4 when
            // locked, 3 when not.
            histBtnTxt.text = "  <sprite=" + (focusLot.historical ? "4" : "3") + "><b>Historical</b>\n<size=-10><color=#666666>Locks lot to current building";
        }
    }

    // -------------------------------------------------------------------------
    public void HistoricalTapped()
    {
        Debug.Log("HistoricalTapped()");

        // This only flips the flag and refreshes the label; nothing here saves it.
        focusLot.historical = !focusLot.historical;

        RefreshHistorical();
    }

    // -------------------------------------------------------------------------
    public void BuildResidentialTapped()
    {
        if (CheckPower())
        {
            BuildNewZone(ZoneType.Residential);
        }
    }

    // -------------------------------------------------------------------------
    public void BuildServiceTapped()
    {
        if (CheckPower())
        {
            BuildNewZone(ZoneType.Service);
        }
    }

    // -------------------------------------------------------------------------
    public void BuildBusinessTapped()
    {
        if (CheckPower())
        {
            BuildNewZone(ZoneType.Business);
        }
    }

    // -------------------------------------------------------------------------
    bool CheckPower()
    {
        return true;
    }

    // -------------------------------------------------------------------------
    void BuildNewZone(ZoneType ztype)
    {
        // Charges the price for the lot as it still is, before its type and level change.
        Player.coins -= City.LotPurchasePrice(focusLot);
        focusLot.type = ztype;
        // The lot is marked level 2 before the upgrade call, and lotLvl is set to 2 again after
        // it, so whatever DoBuildingUpgrade leaves, the new zone ends at level 2.
        focusLot.lotLvl = 2;

        // Adds one to the city-wide level total for the new zone.
        City.instance.totalLotLvls++;

        City.instance.DoBuildingUpgrade(true, focusLot, false);

        // force up to lvl 2
        focusLot.lotLvl = 2;

        if (MissionDefs.CurMissionType() == MissionType.BuyLand) {
            MissionDefs.SetProgress(1);
        }

        City.CalculateZoneDemands();

        // cityLvl is 1-based, so city level 1 reads popLimits[0].
        if (City.instance.GetPopulation() >= City.popLimits[Player.cityLvl - 1]) {
            NBSoundManager.PlaySound("cheer");
        }

        CloseTapped();
    }

    // -------------------------------------------------------------------------
    void HandlePowerLimitDlg(int bindex, DlgStub stub) {
        CloseTapped();
        Hud.ShowBuildingFocus(City.instance.powerLot);
    }

    // -------------------------------------------------------------------------
    public void ShareTapped()
    {
        // Clears any texture kept from an earlier share before a new capture starts.
        pendingScreenshot = null;

        TouchCamera.StartScreenshot(onScreenTaken, onScreenComplete, false);
    }

    // -------------------------------------------------------------------------
    void onScreenTaken()
    {
    }

    // -------------------------------------------------------------------------
    void onScreenComplete(Texture2D tex)
    {
        Debug.Log("onScreenComplete: " + tex.width + "," + tex.height);

        // In the editor the capture is written as a PNG to the desktop. On devices it goes to the
        // platform share sheet with the building's name.
        if (Application.isEditor)
        {
            var pngBytes = tex.EncodeToPNG();

            var desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The '/' and ':' from the date and time strings are replaced with '-' because those
            // characters cannot appear in file names.
            var screenDatestamp = DateTime.Now.ToShortDateString().Replace('/', '-') + "_" + DateTime.Now.ToLongTimeString().Replace(':', '-');

            string screenPath = Path.Combine(desktopFolder, "BitCity_" + screenDatestamp + ".png");

            Debug.Log("screenPath: " + screenPath);

            FileStream pFile = File.Open(screenPath, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(pFile);
            writer.Write(pngBytes);
            pFile.Close();
        }
        else
        {
            pendingScreenshot = tex;

            NBShareManager.Share("Check out my " + (string)focusLot.buildingInfo["name"] + " in Bit City!", tex);
        }
    }

    // -------------------------------------------------------------------------
    public void CloseTapped()
    {
        Debug.Log("CloseTapped()");
        // Clears the HUD's open-menu reference and shows its buttons again before this panel
        // destroys itself; BuildingList closes the same way.
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
        Destroy(gameObject);
    }
}
