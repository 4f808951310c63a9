using UnityEngine.UI;
using UnityEngine;
using DIP;
using TMPro;

/// <summary>
/// Airport menu listing every slot in PlaneDefs with a live total earning rate.
/// </summary>
public class PlaneList : MonoBehaviour {
	public GameObject ContentGO;
	public TextMeshProUGUI TitleText;

	void Start () {
		// Removes the template row; throws if the content holds no PlaneListItem.
		Object.DestroyImmediate(ContentGO.GetComponentInChildren<PlaneListItem>().gameObject);
		Object fab = Resources.Load("Prefabs/PlaneListItemFab");
		GameObject lastItem = null;
		for (int i = 0; i < PlaneDefs.infos.Count; i++) {
			lastItem = GameObject.Instantiate(fab) as GameObject;
			lastItem.GetComponent<PlaneListItem>().Populate(PlaneDefs.infos[i], i);
			lastItem.transform.SetParent(ContentGO.transform, false);
		}
		if (lastItem != null) {
			float itemHeight = lastItem.GetComponent<LayoutElement>().preferredHeight + ContentGO.GetComponent<VerticalLayoutGroup>().spacing;
			RectTransform contrt = ContentGO.GetComponent<RectTransform>();
			contrt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * PlaneDefs.infos.Count);
			Vector3 cloc = contrt.localPosition;
			// Scroll the content back to the top.
			contrt.localPosition = new Vector3(cloc.x, 0f, cloc.z);
		}
	}
	
	void Update () {
		// Same rate City.EarningsForTime pays for planes, per second of real time.
		double mOut = City.planesUnlocked * UpgradeDefs.GetVar(UpgradeVar.PlaneEarnAmt) * (1 + UpgradeDefs.GetVar(UpgradeVar.PlaneEarnMult)) * (1 + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult)) * Time.timeScale;
		string pType = (City.WorldNum() == 1) ? "Satellites" : "Planes";
		TitleText.text = "Active " + pType + ": " + City.planesUnlocked + "\n<size=-10><color=#777777>earning  <sprite=1>" + Hud.PreSufStr(mOut) + Hud.NumSuffix(mOut) + "/sec";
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
