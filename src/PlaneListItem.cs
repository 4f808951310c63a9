using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One row in the plane unlock list; index is the row's place in the unlock order.
/// </summary>
public class PlaneListItem : MonoBehaviour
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

	void Update ()
	{
		SetOpacity();
		UpdateVarLbls();
	}

	public void Populate (DSO uDef, int listIndex)
	{
		index = listIndex;
		def   = uDef;
		uTitle.text = (string)def["name" + City.WorldNum()];
		uDesc.text  = def["desc" + City.WorldNum()] as string;
		uIcon.overrideSprite = Resources.Load<Sprite>("Sprites/" + (string)def["icon" + City.WorldNum()]);
		UpdateVarLbls();
		SetOpacity();
	}
	
	void SetOpacity ()
	{
		// Only the row at planesUnlocked is for sale; later rows are dimmed.
		if (index <= City.planesUnlocked)
		{
			cGroup.alpha = 1f;
			uBtn.interactable = (Player.coins >= City.PlaneCost (index));
		} else
		{
			cGroup.alpha = 0.25f;
			uBtn.interactable = false;
		}
	}

	void UpdateVarLbls ()
	{
		// Rows below planesUnlocked are already bought, so the price and button are removed.
		if (index < City.planesUnlocked)
		{
			btnCost.text = string.Empty;
			uBtn.gameObject.SetActive(false);
		} else
		{
			double cost = City.PlaneCost (index);
			btnCost.text = "<sprite=1>" + Hud.PreSufStr (cost) + Hud.NumSuffix (cost, false);
		}
	}

	public void HandleUpgradeButton()
	{
		// The index check keeps a stale row from buying out of order.
		if (index == City.planesUnlocked && Player.coins >= City.PlaneCost (index))
		{
			Player.coins -= City.PlaneCost (index);
			City.planesUnlocked++;
			NBSoundManager.PlaySound(City.WorldNum() == 1 ? "satellite" : "airport");
			UpdateVarLbls ();
			Player.Save ();
		}
	}
}
