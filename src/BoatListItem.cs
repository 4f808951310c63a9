/*
 * Shows one boat row in a purchase list. Populate fills the title, description and icon from a DSO
 * whose keys end in the world number. Update then refreshes the row's opacity and price label
 * every frame from City.boatsUnlocked and Player.coins. The buy button deducts the cost, unlocks
 * the next boat and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoatListItem : MonoBehaviour
{
	public TextMeshProUGUI uTitle;
	public TextMeshProUGUI uDesc;
	public TextMeshProUGUI btnText;
	public TextMeshProUGUI btnCost;
	public Image uIcon;
	public Button uBtn;
	public CanvasGroup cGroup;

	DSO def;
	int index;


	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		SetOpacity();
		UpdateVarLbls();
	}

	public void Populate (DSO uDef, int listIndex)
	{
		index = listIndex;

		def   = uDef;

		// The keys carry the world number, so world 1 reads "name1", "desc1" and "icon1".
		uTitle.text = (string)def["name" + City.WorldNum()];
		uDesc.text  = def["desc" + City.WorldNum()] as string;

		Debug.Log ("Setting sprite for: " + uIcon.name);
		string sprPath = "Sprites/" + (string)def["icon"+City.WorldNum()];
		Debug.Log ("sprPath: " + sprPath);
		Sprite newSpr = Resources.Load<Sprite>(sprPath);
		Debug.Log ("newSpr: " + newSpr);
		uIcon.overrideSprite = newSpr;

		UpdateVarLbls();
		SetOpacity();
	}
	
	void SetOpacity ()
	{
		// With boatsUnlocked = 2, rows 0 to 2 are drawn fully opaque, and row 3 is dimmed to 0.25
		// and cannot be pressed.
		if (index <= City.boatsUnlocked)
		{
			cGroup.alpha = 1f;
			// For the one row that is not yet owned but is next in line (index == boatsUnlocked),
			// the button is enabled only while the player can afford it.
			uBtn.interactable = (Player.coins >= City.BoatCost (index));
		} else
		{
			cGroup.alpha = 0.25f;
			uBtn.interactable = false;
		}
	}

	void UpdateVarLbls ()
	{
		// Owned rows (index below boatsUnlocked) lose their price and their button.
		if (index < City.boatsUnlocked)
		{
            btnCost.text         = string.Empty;
            uBtn.gameObject.SetActive(false);
		} else
		{
			double cost = City.BoatCost (index);
            btnCost.text = "<sprite=1>" + Hud.PreSufStr (cost) + Hud.NumSuffix (cost, false);
		}
	}

	public void HandleUpgradeButton()
	{
		Debug.Log ("Upgrade Button: " + uTitle.text);
		if (Player.coins >= City.BoatCost (index))
		{
			// Pay for & install the upgrade
			Player.coins -= City.BoatCost (index);
			City.boatsUnlocked++;

            // A negative world number plays no sound.
            if (City.WorldNum() == 0)
            {
                NBSoundManager.PlaySound("ship");
            } else
            if (City.WorldNum() > 0)
            {
                NBSoundManager.PlaySound("rover");
            }

			UpdateVarLbls ();
			Player.Save ();
		}
	}
}
