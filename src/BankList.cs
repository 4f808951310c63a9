/*
 * This bank menu panel lists a row for each earlier city in the current world. Its title shows the
 * bank level, away-savings percentage and cap, and branch profit per second. It also shows the
 * upgrade cost and spends coins to raise the bank lot's level. Rows are rebuilt whenever
 * Player.cityLvl differs from the level last seen, which is checked in Start and in every Update.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class BankList : MonoBehaviour {
	public GameObject ContentGO;

	public TextMeshProUGUI TitleText;
	public TextMeshProUGUI BankTitleText;
	public Button UpgradeButton;
	public TextMeshProUGUI UpgradeButtonCost;

	/// <summary>
	/// Indexed by City.WorldNum(), so it covers worlds 0 to 2.
	/// </summary>
	string[] bankTitles = new string[] { "First Bitizens Bank", "First Lunar Bank", "First Martian Bank" };

	/// <summary>
	/// Starts at 0, so Start rebuilds the rows when cityLvl is nonzero.
	/// </summary>
	int curCityLvl;

	// Use this for initialization
	void Start () {
		if (Player.cityLvl != curCityLvl) {
			curCityLvl = Player.cityLvl;
			Populate();
		}
		BankTitleText.text = bankTitles[City.WorldNum()];
	}

	void Populate() {
		// Every existing row is removed before rebuilding, so rows never pile up.
		BankListItem[] items = ContentGO.GetComponentsInChildren<BankListItem>();
		for (int i = 0; i < items.Length; i++) {
			GameObject.DestroyImmediate(items[i].gameObject);
		}
		Object fab = Resources.Load("Prefabs/BankListItemFab");
		GameObject lastItem = null;
		int rows = 0;
		// The loop runs from the city before the current one down to the first, newest first, and
		// leaves out the current city. For example, cityLvl 4 gives indices 2, 1 and 0.
		for (int i = Player.cityLvl-2; i >= 0; i--) {
			// The city number is i+1, and cities belonging to another world are skipped.
			if (City.WorldNum() != City.WorldNumForCity(i+1)) {
				continue;
			}
			lastItem = GameObject.Instantiate(fab) as GameObject;
			rows++;
			BankListItem e = lastItem.GetComponent<BankListItem>();
			e.Populate(i);
			lastItem.transform.SetParent(ContentGO.transform, false);
		}
		if (lastItem != null) {
			// Each row takes its preferred height plus the spacing. One spacing is subtracted
			// because n rows have only n-1 gaps.
			float itemHeight = lastItem.GetComponent<LayoutElement>().preferredHeight + ContentGO.GetComponent<VerticalLayoutGroup>().spacing;
			Debug.Log("itemHeight: " + itemHeight);
			// The height counts the rows listed, not the other worlds' cities that were skipped.
			ContentGO.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight*rows - ContentGO.GetComponent<VerticalLayoutGroup>().spacing);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Player.cityLvl != curCityLvl) {
			curCityLvl = Player.cityLvl;
			Populate();
		}
		// BankMinCap is multiplied by 60 before formatting, so secondsToString receives seconds.
		string savTitle = "<b>" + City.cityNames[Player.cityLvl-1] + " Branch\n<size=-10>Level " + City.instance.bankLot.lotLvl + ": <color=#555555>Away Savings, " + City.BankPercentage() + "% up to " + NBUtils.secondsToString(City.BankMinCap()*60);
		// Profit is scaled by Time.timeScale, so the shown rate follows game speed.
		double br = City.CurrentBranchProfit(1f * Time.timeScale);
		savTitle += "\n<b></color>Branch Profits:   <color=#555555><sprite=" + "1" + ">" + Hud.PreSufStr(br) + Hud.NumSuffix(br, true) + "</b>/sec";
		TitleText.text = savTitle;
		double cost = City.BankUpgradePrice(0);
		UpgradeButtonCost.text = "<sprite=" + "1" + ">" + Hud.PreSufStr(cost) + Hud.NumSuffix(cost);
		// The button is enabled only when the player's coins cover the current price.
		UpgradeButton.interactable = Player.coins >= City.BankUpgradePrice(0);
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseTapped();
		}
	}

	public void BankUpgradeTapped() {
		// The purchase is gated only by the button's interactable state set in Update. The price
		// is deducted first, then the level goes up.
		Player.coins -= City.BankUpgradePrice(0);
		City.instance.bankLot.lotLvl++;
		if (MissionDefs.CurMissionType() == MissionType.BuildLvlBank) {
			// Mission progress is set to the new absolute bank level, not incremented.
			MissionDefs.SetProgress(City.instance.bankLot.lotLvl);
		}
		NBSoundManager.PlaySound("Bank");
		Player.Save();
	}

	public void CloseTapped() {
		// Closing clears the HUD's open menu, brings back the HUD buttons and hides the panel.
		// Escape in Update does the same.
		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons(false);
		gameObject.SetActive(false);
	}
}
