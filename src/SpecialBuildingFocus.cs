/*
 * Shows a special lot's name, level, a scaled copy of its building model and live figures on one
 * screen. SetLot fills the fixed parts once and places the model under modelPos; Update rewrites
 * the figures each frame and closes the screen on Escape. Closing clears the HUD's open menu,
 * shows its buttons again and destroys the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Inspect screen for a special lot (the power plant, or the bank): its name, level and model like
/// BuildingFocus, and the lot's own figures. SetLot must run before the first frame.
/// </summary>
public class SpecialBuildingFocus : MonoBehaviour
{
    public GameObject modelPos; // Transform where model gets added
    public TextMeshProUGUI buildingNameText;
    public TextMeshProUGUI buildingLevelText;
    public TextMeshProUGUI buildingStatsText;

    private GameObject bmodel;
    private Lot focusLot;

    void Update()
    {
        UpdateLotInfo();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseTapped();
        }
    }

    public void SetLot(Lot lot)
    {
        focusLot = lot;
        // The coloured backing is the Image on the name text's parent, tinted by zone type.
        buildingNameText.transform.parent.gameObject.GetComponent<Image>().color = ZoneColors.TypeColor(lot.type);

        DSO info = lot.buildingInfo;
        // Without a "name" entry the zone's enum name is shown instead, for example "Bank".
        buildingNameText.text = (info != null && info.ContainsKey("name")) ? (string)info["name"] : lot.type.ToString();
        buildingLevelText.text = "Level " + lot.lotLvl.ToString("n0");

        if (info != null && info.ContainsKey("fab"))
        {
            bmodel = Instantiate(Resources.Load("Prefabs/" + (string)info["fab"])) as GameObject;
            MeshRenderer ren = bmodel.GetComponentInChildren<MeshRenderer>();
            ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            // The added BoxCollider fits the mesh bounds, so its size.y gives the model's height
            // for the scaling below.
            float height = ren.gameObject.AddComponent<BoxCollider>().size.y;
            foreach (var t in bmodel.GetComponentsInChildren<Transform>(true))
            {
                // The true argument includes inactive children, so every part of the model moves
                // to the UI layer.
                t.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            bmodel.transform.SetParent(modelPos.transform, false);
            bmodel.transform.localPosition = Vector3.zero;
            bmodel.transform.Rotate(Vector3.up, -45);
            // Same fit as BuildingFocus: the larger of model height and lot size becomes 32 units.
            float scale = 32.0f / Mathf.Max(height, lot.lotSize);
            bmodel.transform.localScale = new Vector3(scale, scale, scale);
        }

        // Every type other than Bank plays the "Power" sound.
        NBSoundManager.PlaySound(lot.type == ZoneType.Bank ? "Bank" : "Power");
        UpdateLotInfo();
    }

    // Refreshed every frame, since population, lots and upgrades keep changing.
    void UpdateLotInfo()
    {
        string s;
        // Every lot that is not Power gets the bank figures.
        if (focusLot.type == ZoneType.Power)
        {
            // Scaled by timeScale, so at double speed the shown rate doubles.
            double earn = City.PowerEarningPerLot() * Time.timeScale;
            s = "<color=#555555>Population:</color> " + Num(City.instance.GetPopulation()) + " / " + Num(City.PowerPopLimit())
              + "\n<color=#555555>Lot Levels:</color> " + Num(City.instance.totalLotLvls) + " / " + Num(City.PowerLotLimit())
              + "\n<color=#555555>Earning per Lot:</color> <sprite=1>" + Num(earn) + "/sec";
        }
        else
        {
            s = "<color=#555555>Saving Rate:</color> " + City.BankPercentage().ToString("0.#") + "%"
              + "\n<color=#555555>Saves For:</color> " + NBUtils.secondsToString(City.BankMinCap() * 60)
              + "\n<color=#555555>Capacity:</color> <sprite=1>" + Num(City.BankCapacity());
        }
        buildingStatsText.text = s;
    }

    static string Num(double v)
    {
        return Hud.PreSufStr(v) + Hud.NumSuffix(v, false);
    }

    public void CloseTapped()
    {
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
        Destroy(gameObject);
    }
}
