/*
 * Fills a scrolling list with upgrade rows and tier spacers from UpgradeDefs.items in one of two
 * modes. Epic mode takes the entries from the first tier-0 entry onward, and city mode takes the
 * entries before it. Each frame it refreshes the currency and special-building labels, and closing
 * clears the Hud menu state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeList : MonoBehaviour {

	public GameObject ContentGO;
	public TextMeshProUGUI PigLbl, specialLbl, gameTabLbl;
	public Image	pigImage;
	public Image specialImage;
	private int fcount;
	private bool isEpic;

	private void Start() {
		
	}

	public void Populate(bool epic) {
		isEpic = epic;
		// Once an entry with tier 0 is seen, this stays true for every later entry, which splits
		// the list into its two halves.
		bool isTierZero = false;
		// first remove any and all old listItems and spacers from the ContentGO
		while (ContentGO.transform.childCount > 0) DestroyImmediate( ContentGO.transform.GetChild(0).gameObject );
	
		Object ufab = Resources.Load("Prefabs/UListItemFab");
		Object spacerFab = Resources.Load("Prefabs/UListSpacerFab");
		GameObject newUItem = null;
		float contentHeight = 0;
		int lastTier = 0;
		for(int i = 0; i < UpgradeDefs.items.Count; i++) {
			DSO iDef = UpgradeDefs.items[i];
			if (iDef.ContainsKey("id") && (string)iDef["id"] == "edtamt" && Player.infinite)
				continue;
			// Special case for special upgrades
			if (iDef.ContainsKey("t") && (int)iDef["t"] == 0) { //special epic upd
				isTierZero = true;
			}
			if (isEpic && !isTierZero) 
				continue;
			if (!isEpic && isTierZero) 
				break;

			// Entries with an id become upgrade rows, and entries without one become spacers
			// labelled from the tier of the last row.
			if (iDef.ContainsKey("id")) {
				newUItem = Instantiate(ufab) as GameObject;
				UListItem uit = newUItem.GetComponent<UListItem>();
				uit.Populate( iDef );
				lastTier = (int)iDef["t"];
			} else {
                newUItem = Instantiate(spacerFab) as GameObject;
				TextMeshProUGUI sp = newUItem.GetComponentInChildren<TextMeshProUGUI>();
				double limit = City.popLimits[(int)UpgradeDefs.items[i - 1]["t"]] * 0.5;
                // Example: cityLvl 10 gives ((10-1)%8)+1 = 2. After tier-2 rows, 3 > 2 shows "Req.
                // City" with WorldNum()*8+3, and after tier-1 rows, 2 > 2 fails and the Tier 2
                // text shows.
                if (lastTier==0)
					sp.text = "";
					else if (lastTier + 1 > (((Player.cityLvl - 1) % 8) + 1))
						sp.text = " <b>Req. City " + (City.WorldNum() * 8 + lastTier + 1) + "</b>";
					else
						sp.text = " <b>Tier " + (lastTier + 1) + "</b> Complete 2/4 of prev. tier";
			}
            newUItem.transform.SetParent(ContentGO.transform, false);
			contentHeight += ( newUItem.GetComponent<LayoutElement>().preferredHeight + ContentGO.GetComponent<VerticalLayoutGroup>().spacing);
		}
		// For some reason the ContentGO won't grow according to the sum of its child UItems, so grow it to fit here
		ContentGO.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight - ContentGO.GetComponent<VerticalLayoutGroup>().spacing);
	}


	public static bool upgradeMade = false;
	
	public void HandlePigButton() {
		CloseTapped();
		Hud.ShowIAPShop();
	}

	public void HandleSpecialBldButton() {
		CloseTapped();
		Hud.ShowBuildingShop(true, false, null);
	}

	// Update is called once per frame
	void Update () {
		PigLbl.text = "<sprite=2>" + Hud.PreSufStr(Player.pig) + Hud.NumSuffix(Player.pig, false);
		specialLbl.text = "Special: " + Player.buildings.Count;
		// The Game tab count refreshes only on frames 0, 30, 60 and so on.
		if (fcount == 0 || fcount % 30 == 0) {
            gameTabLbl.text = "<sprite=2>Game (" + UpgradeDefs.RemainEpicCount() + ")";
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseTapped();
		}
	
		NBUtils.Attract(specialImage.gameObject, false, 1);
		if (Player.pig >= 2000) NBUtils.Attract(pigImage.gameObject, false, 0);
		else NBUtils.UnAttract(pigImage.gameObject);

		fcount++;
	}

	public void HandleEpicTab() {
		Debug.Log("HandleEpicTab!");
		if (isEpic) return;
		Hud.ShowEpicUpgradeList();
	}

	public void HandleCityTab() {
		Debug.Log("HandleCityTab!");
		if (!isEpic) return;
		Hud.ShowUpgradeList(true);
	}

	public void CloseTapped() {
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);

        gameObject.SetActive(false);
		// The tutorial moves past step 3 only if an upgrade was made before closing.
		if (Player.tutStep == 3 && upgradeMade) {
			Player.tutStep++; Hud.ShowCurrentTutStep();
		}
	}
}
