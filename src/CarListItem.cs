/*
 * Shows one row of the car list. Populate binds a car definition and its list index. Every frame
 * the row then refreshes its opacity, button and cost label from City.carsUnlocked and
 * Player.coins. HandleUpgradeButton spends coins, raises carsUnlocked, saves, and sets
 * CarList.carUnlocked for the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CarListItem : MonoBehaviour
{
    public  TextMeshProUGUI uTitle, uDesc; 
    public  TextMeshProUGUI btnText, btnCost;
    public  Image uIcon;
    public  Button uBtn;
    public  CanvasGroup cGroup;
    private DSO def;
    private int index;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        SetOpacity();

        UpdateVarLbls();
    }

    public void Populate(DSO uDef, int listIndex) {
        index = listIndex;
        def = uDef;
        
        uTitle.text = (string)def["name"];
        uDesc.text = def["desc"] as string;
        
        string iStr = "Sprites/" + (string)def["icon"];
        Sprite uImg = Resources.Load<Sprite>(iStr);
        uIcon.overrideSprite = uImg;

        UpdateVarLbls();
        SetOpacity();
    }

    private void SetOpacity() {
        // With carsUnlocked at 2, rows 0 and 1 are owned, row 2 is the next buyable one and rows 3
        // and up are dimmed and locked.
        if (index <= City.carsUnlocked) {
            cGroup.alpha = 1.0f;
            // The next car's button is enabled only while the player's coins cover its price,
            // rechecked each frame.
            uBtn.interactable = Player.coins >= City.CarCost(index);
        }
        else {
            cGroup.alpha = 0.25f;
            uBtn.interactable = false;
        }
    }

    private void UpdateVarLbls() {
        // Owned rows hide their button and cost label; every other row shows the price for its own
        // index.
        if (index < City.carsUnlocked) {
            btnCost.text = string.Empty;
            uBtn.gameObject.SetActive(false);
        }
        else {
            double cost = City.CarCost(index);
            btnCost.text = "<sprite=1>" + Hud.PreSufStr(cost) + Hud.NumSuffix(cost, false);
        }
    }

    public void HandleUpgradeButton()
    {
        Debug.Log("Upgrade Button: " + uTitle.text);
        if (Player.coins >= City.CarCost(index))
        {
            Player.coins -= City.CarCost(index);
            City.carsUnlocked++;
            NBSoundManager.PlaySound("Horn");

            UpdateVarLbls();
            Player.Save();

            // CarList.CloseTapped reads this to advance the tutorial from step 4.
            CarList.carUnlocked = true;
        }
    }

}
