/*
 * Shows one row of the building catalogue: a name, a thumbnail loaded from Resources/BThumbs by
 * fab key, and a background color for the zone type. Populate fills the row once, and every frame
 * SetOpacity dims rows for buildings the player has not unlocked and enables the row button only
 * while coins reach City.CarCost at the row's index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildingListItem : MonoBehaviour
{
    public TextMeshProUGUI uTitle;
    public TextMeshProUGUI uDesc;
    public TextMeshProUGUI btnText;
    public TextMeshProUGUI btnCost;

    public Image uIcon;

    public Button uBtn;

    public CanvasGroup cGroup;

    DSO def;
    /// <summary>
    /// This is the row's position in the list, which BuildingList supplies, and it is the value
    /// passed to City.CarCost.
    /// </summary>
    int index;

    // -------------------------------------------------------------------------
    void Start()
    {
        uBtn.gameObject.SetActive(false);
    }

    // -------------------------------------------------------------------------
    void Update()
    {
        SetOpacity();
    }

    // -------------------------------------------------------------------------
    public void Populate(DSO uDef, int listIndex)
    {       
        index = listIndex;
        def = uDef;

        uTitle.text = (string)def["name"];

        Debug.Log("Setting sprite for: " + uIcon.name); 

        string sprPath = "BThumbs/" + (string)def["fab"];

        Debug.Log("sprPath: " + sprPath);

        // The thumbnail path matches the files that BuildingPhotographer writes under
        // Resources/BThumbs.
        Sprite theSpr = Resources.Load<Sprite>(sprPath);

        Debug.Log("newSpr: " + theSpr);

        uIcon.overrideSprite = theSpr;

        UpdateVarLbls();

        SetOpacity();

        // types
        gameObject.GetComponent<Image>().color = ZoneColors.TypeColor((ZoneType) def["type"]);
    }

    // -------------------------------------------------------------------------
    void SetOpacity()
    {
        // Unlocked rows are fully opaque; locked rows drop to 25% opacity and their button is
        // disabled.
        if (Player.buildings.ContainsKey((string) def["fab"])) {
            cGroup.alpha = 1f;
            uBtn.interactable = Player.coins >= City.CarCost(index);
        }
        else {
            cGroup.alpha = 0.25f;
            uBtn.interactable = false;
        }
    }

    // -------------------------------------------------------------------------
    void UpdateVarLbls()
    {
    }

    // -------------------------------------------------------------------------
    public void HandleUpgradeButton()
    {
    }
}
