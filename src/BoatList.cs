/*
 * This boat menu panel swaps its template row for one row per BoatDefs entry and sizes the scroll
 * content to fit. Update shows the number of unlocked boats or rovers and their combined earnings
 * per second. Closing works through the button or Escape.
 */
using UnityEngine.UI;
using UnityEngine;
using DIP;
using TMPro;

public class BoatList : MonoBehaviour {
	public GameObject ContentGO;
	public TextMeshProUGUI TitleText;

	// Use this for initialization
	void Start () {

		// The first template row found is destroyed before the real rows are added.
		Object.DestroyImmediate(ContentGO.GetComponentInChildren<BoatListItem>().gameObject);
		Object fab = Resources.Load("Prefabs/BoatListItemFab");
		GameObject lastItem = null;
		for (int i = 0; i < BoatDefs.infos.Count; i++) {
			DSO info = BoatDefs.infos[i];
			lastItem = GameObject.Instantiate(fab) as GameObject;
			BoatListItem e = lastItem.GetComponent<BoatListItem>();
			// Each row receives its DSO and its tier index.
			e.Populate(info, i);
			lastItem.transform.SetParent(ContentGO.transform, false);
		}
		if (lastItem != null) {
			float itemHeight = lastItem.GetComponent<LayoutElement>().preferredHeight + ContentGO.GetComponent<VerticalLayoutGroup>().spacing;
			Debug.Log("itemHeight: " + itemHeight);
			RectTransform contrt = ContentGO.GetComponent<RectTransform>();
			// The content height is the row count times the preferred height plus spacing, so five
			// rows take five full steps.
			ContentGO.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * BoatDefs.infos.Count);
			Vector3 cloc = contrt.localPosition;
			// Resetting local y to 0 moves the content back to that vertical position.
			contrt.localPosition = new Vector3(cloc.x, 0f, cloc.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Earnings equal the unlocked count times BoatEarnAmt times (1 + BoatEarnMult) times (1 +
		// VehicleEarnMult) times timeScale. For example, 3 boats with an amount of 2, BoatEarnMult
		// 0.5 and no vehicle bonus earn 9 per second.
		double mOut = City.boatsUnlocked * UpgradeDefs.GetVar(UpgradeVar.BoatEarnAmt) * (1 + UpgradeDefs.GetVar(UpgradeVar.BoatEarnMult)) * (1 + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult)) * Time.timeScale;
		// World 0 shows "Boats" and every other world shows "Rovers".
		string bType = (City.WorldNum() == 0) ? "Boats" : "Rovers";
		TitleText.text = "Active " + bType + ": " + City.boatsUnlocked + "\n<size=-10><color=#777777>earning  <sprite=1>" + Hud.PreSufStr(mOut) + Hud.NumSuffix(mOut) + "/sec";
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseTapped();
		}
	}

	public void CloseTapped() {
		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons(false);
		gameObject.SetActive(false);
	}
}
