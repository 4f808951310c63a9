/*
 * A single row in the bank list. Populate stores a city index and sets the title and icon, and
 * Update recomputes the profit text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BankListItem : MonoBehaviour {

	public TextMeshProUGUI uTitle;
	public TextMeshProUGUI uDesc;
	public Image uIcon;
	public CanvasGroup cGroup;

	int index;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UpdateLabels();
	}

	public void Populate(int listIndex) {
		index = listIndex;
		// The index is zero-based for cityNames. The one-based dex forms the sprite path and the
		// pastEarnRates key.
		int dex = index + 1;
		uTitle.text = City.cityNames[index] + " Branch";
		UpdateLabels();
		string imgName = "Sprites/city" + dex;
		Sprite icon = Resources.Load<Sprite>(imgName);
		uIcon.overrideSprite = icon;
	}

	void UpdateLabels() {
		int dex = index + 1;
		// Profit is the regional rate times that city's past earn rate, or 0 when the city has no
		// entry, then scaled by timeScale.
		double branchProf = City.RegionalBranchProfitRate() * (Player.pastEarnRates.ContainsKey(dex.ToString()) ? Player.pastEarnRates[dex.ToString()] : 0.0);
		branchProf *= Time.timeScale;
		uDesc.text = "<b>Branch Profits:   <sprite=1>" + Hud.PreSufStr(branchProf) + Hud.NumSuffix(branchProf, true) + "</b>/sec";
	}

	public void HandleUpgradeButton() {
		Debug.Log("Bank Button: " + uTitle.text);
	}
}
