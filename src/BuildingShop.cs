/*
 * Runs a building shop screen where the player browses buildings, previews each one's 3D model and
 * unlocks it with bux. InitCategory builds and sorts three lists (locked, unlocked, regular),
 * styles the three tabs and focuses a first building through SetDSO. SetDSO replaces the preview
 * under modelPos, fills the text, then runs UpdateLotInfo, SetUpgradeBtnText and
 * CheckUpgradeBtnEnabled in that order, because the last two read the focusCost that UpdateLotInfo
 * sets. SetDSO and NextBuilding tell which list is being browsed from lockedCat and from
 * OrigTabBtn being non-interactable, so InitCategory must run before either. Switching tabs
 * destroys this screen and asks Hud to open a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Linq;


public class BuildingShop : MonoBehaviour
{
	public GameObject modelPos;
	public TextMeshProUGUI buildingNameText;
	public TextMeshProUGUI buildingLevelText;
	public TextMeshProUGUI buildingStatsText;
	public TextMeshProUGUI keyCountText;
	public TextMeshProUGUI totalEarnBoostText;
	public Button upgradeButton;
	public Button UnlockedTabBtn;
	public Button LockedTabBtn;
	public Button OrigTabBtn;
	public Button LeftButton;
	public Button RightButton;
	public TextMeshProUGUI upgradeBtnText;
	public TextMeshProUGUI upgradeBtnTitle;
	/// <summary>
	/// Preview instance under modelPos; while it is null, Update does nothing.
	/// </summary>
	GameObject bmodel;
	DSO focusDSO;
	/// <summary>
	/// Price of focusDSO in bux, set by UpdateLotInfo and read by the button text, the enable check
	/// and UpgradeTapped.
	/// </summary>
	double focusCost = 0;
	/// <summary>
	/// Auto-spin flag, cleared when the player grabs the model and set again by SetDSO.
	/// </summary>
	bool rotateModel = true;
	/// <summary>
	/// True when the locked list is being browsed; picks between lockedInfos and unlockedInfos when
	/// the regular tab is not active.
	/// </summary>
	bool lockedCat = false;
	List<DSO> lockedInfos;
	List<DSO> unlockedInfos;
	List<DSO> origInfos;

	void Start()
	{
		// Returns at once if no building has been focused yet.
		UpdateLotInfo();
	}

	bool draggingModel = false;
	Vector3 lastDragPoint;

	void Update()
	{
		if (bmodel == null)
		{
			return;
		}

		// Press, hold and release are exclusive branches, so a drag can only start on the frame of
		// a press that hits the model.
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit))
			{
				if (hit.transform.gameObject != null)
				{
					Debug.Log("GameObject tapped: " + hit.transform.gameObject.name);
					// IsChildOf is also true for the model's own root, so a hit on the root or any
					// child counts; the enlarged box collider added in SetDSO makes the model
					// easier to hit.
					bool thisModel = hit.transform.IsChildOf(bmodel.transform);
					if (thisModel)
					{
						Debug.Log("BMODEL TAPPED!");
						// Grabbing the model stops auto-spin until another building is selected.
						rotateModel = false;
						draggingModel = true;
						lastDragPoint = Input.mousePosition;
					}
					else
					{
						draggingModel = false;
					}
				}
				else
				{
					draggingModel = false;
				}
			}
		}
		else if (Input.GetMouseButton(0))
		{
			if (draggingModel)
			{
				float delta_x = (Input.mousePosition - lastDragPoint).x;
				// Only horizontal movement rotates the model: dragging 10 pixels right turns it 10
				// degrees the other way about the up axis.
				bmodel.transform.Rotate(Vector3.up, -delta_x);
				lastDragPoint = Input.mousePosition;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			draggingModel = false;
		}

		if (rotateModel)
		{
			// Idle spin of 3 degrees per second.
			bmodel.transform.Rotate(Vector3.up, Time.deltaTime * 3);
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseTapped();
		}
	}

	public void InitCategory(bool locked, bool orig = false, DSO startInfo = null)
	{
		// All three lists are rebuilt and re-sorted on every call.
		lockedInfos = BuildingDefs.BuildingInfoList(true);
		unlockedInfos = BuildingDefs.BuildingInfoList(false);
		origInfos = BuildingDefs.BuildingInfoList(false, true);
		// Sorted by unlock cost ascending, with ties broken by zone type descending; the regular
		// list sorts by the first number of its "lvl" range, so "3-5" sorts as 3.
		lockedInfos = lockedInfos.OrderBy(dict => { return UnlockCost(dict); }).ThenByDescending(dict => dict["type"]).ToList();
		unlockedInfos = unlockedInfos.OrderBy(dict => { return UnlockCost(dict); }).ThenByDescending(dict => dict["type"]).ToList();
		origInfos = origInfos.OrderBy(dict => { return int.Parse(dict["lvl"].ToString().Split('-')[0]); }).ThenByDescending(dict => dict["type"]).ToList();

		// have to have at least one
		if (lockedInfos.Count == 0)
		{
			locked = false;
		}
		else if (unlockedInfos.Count == 0)
		{
			locked = true;
		}

		// Only the locked tab shows the unlock button.
		upgradeButton.gameObject.SetActive(locked && !orig); // changes to "unlock" btn
		// The tab being shown gets an underline tag and is made non-interactable below; each label
		// carries the count of its list.
		UnlockedTabBtn.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = (locked || orig ? "" : "<u>") + "Unlocked (" + unlockedInfos.Count + ")";
		LockedTabBtn.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = (locked && !orig? "<u>" : "") + "Locked (" + lockedInfos.Count + ")";
		OrigTabBtn.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = (orig ? "<u>" : "") + "Regular (" + origInfos.Count + ")";
		UnlockedTabBtn.interactable = ((locked || orig));
		LockedTabBtn.interactable = (!locked || orig);
		OrigTabBtn.interactable = (!orig);
		lockedCat = locked;
		// tabColOn fills the image of the tab being shown, and tabColOff fills the other two.
		var tabColOn = RXColor.GetColorFromHex(0x333333);
		var tabColOff = RXColor.GetColorFromHex(0xAAAAAA);
		LockedTabBtn.gameObject.GetComponentInChildren<Image>().color = ((locked && !orig) ? tabColOn : tabColOff);
		UnlockedTabBtn.gameObject.GetComponentInChildren<Image>().color = ((!locked && !orig) ? tabColOn : tabColOff);
		OrigTabBtn.gameObject.GetComponentInChildren<Image>().color = (orig ? tabColOn : tabColOff);
		// Focuses the first entry of the chosen list, then lets startInfo replace it; if startInfo
		// is not in that list, the position text reads "0 of n".
		if (orig)
		{
			SetDSO(origInfos[0]);
		}
		else
		{
			SetDSO((locked ? lockedInfos : unlockedInfos)[0]);
		}
		if (startInfo != null)
		{
			SetDSO(startInfo);
		}
	}

	public void SetDSO(DSO dso)
	{
		// A null building is ignored and the current preview stays.
		if(dso == null)
		{
			return;
		}

		rotateModel = true;
		draggingModel = false;
		focusDSO = dso;

		Debug.Log("SetDSO: " + dso["name"]);
		Color tcol = ZoneColors.TypeColor((ZoneType)dso["type"]);
		buildingNameText.transform.parent.gameObject.GetComponent<Image>().color = tcol;
		// DestroyImmediate removes the old preview within this frame, before the new model is
		// parented to the same spot.
		MeshRenderer active = modelPos.GetComponentInChildren<MeshRenderer>();
		if (active != null)
		{
			DestroyImmediate(active.gameObject);
		}
		string bfabname = dso["fab"] as string;
		Debug.Log("bfabname: " + bfabname);

		bmodel = Instantiate(Resources.Load("Prefabs/" + bfabname)) as GameObject;

		// The box collider fitted to the mesh is doubled on every axis so the tap raycast in
		// Update hits the preview more easily.
		BoxCollider box = bmodel.GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<BoxCollider>();
		Vector3 bigBoxSize = new Vector3(box.size.x * 2, box.size.y * 2, box.size.z * 2);
		box.size = bigBoxSize;

		// The true argument also reaches inactive children.
		foreach (Transform t in bmodel.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = LayerMask.NameToLayer("UI");
		}
		bmodel.transform.SetParent(modelPos.transform, false);
		bmodel.transform.localPosition = Vector3.zero;
		bmodel.transform.Rotate(Vector3.up, -45);
		int lsz = int.Parse(dso["size"].ToString()); // int type from DSO is lot size
		// The scale shrinks as the lot grows so every model fits: size 16 gives 2, size 32 gives 1
		// and size 64 gives 0.5.
		float scale = 32f / lsz;
		bmodel.transform.localScale = new Vector3(scale, scale, scale);
		bmodel.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		buildingNameText.text = "<b>" + dso["name"];
		// The "sbsalefab" preference names the building on sale, and UpdateLotInfo applies the
		// matching 25% discount.
		if ((string)focusDSO["fab"] == PlayerPrefs.GetString("sbsalefab", ""))
		{
			buildingNameText.text += " (25% OFF!)";
		}
		List<DSO> curinf = lockedCat ? lockedInfos : unlockedInfos;
		// A non-interactable regular tab means InitCategory opened the regular list.
		if (OrigTabBtn.interactable == false)
		{
			curinf = origInfos;
		}
		buildingLevelText.text = (curinf.IndexOf(dso) + 1) + " of " + curinf.Count;
		UpdateLotInfo();
		SetUpgradeBtnText();
		CheckUpgradeBtnEnabled();
	}

	/// <summary>
	/// Takes the floor of boost^1.25, multiplies it by 4 for lots larger than 32, then rounds down
	/// to a multiple of 25. Boost 100 on size 32: 316 minus 16 gives 300. On size 64: 1264 minus 14
	/// gives 1250. Boost 10 gives 17, which rounds down to 0. Entries without a boost cost 0, so
	/// they sort first.
	/// </summary>
	public int UnlockCost(DSO specialInfo)
	{
		if (specialInfo.ContainsKey("boost"))
		{
			int boost = (int)specialInfo["boost"];
			int cost = (int)(Mathf.Pow(boost, 1.25f)) * ((int)specialInfo["size"] > 32 ? 4 : 1);
			cost -= cost % 25;
			return cost;
		}
		return 0;
	}

	void UpdateLotInfo()
	{
		if (focusDSO == null)
		{
			return;
		}
		string lvlStr = focusDSO["lvl"] as string;
		string[] lvlSpl = lvlStr.Split('-');
		string lvlMin = lvlSpl[0];
		string buildingStats = "<color=#555555>Zone:</color> " + ((ZoneType)focusDSO["type"]).ToString();

		// Boosted buildings take their price from UnlockCost, less 25% for the sale building, so
		// 300 becomes 225.
		if (focusDSO.ContainsKey("boost"))
		{
			int boost = (int)focusDSO["boost"];
			focusCost = UnlockCost(focusDSO);
			if ((string)focusDSO["fab"] == PlayerPrefs.GetString("sbsalefab", ""))
			{
				focusCost *= .75;
			}

			buildingStats += "\n<color=#555555>Lot Earning Boost:</color><color=#008331FF> +" + boost.ToString("n0") + "%</color>\n<size=-8><color=#555555>Special Buildings are unique and earn more than regular ones. Automatically flagged as historical.";
		}

		// An explicit "cost" entry replaces any price set above, including the sale discount. With
		// neither key, the price comes from the level range: "3-5" gives 3 × 5 × 2 = 30.
		if (focusDSO.ContainsKey("cost"))
		{
			focusCost = (int)focusDSO["cost"];
		}
		else if (!focusDSO.ContainsKey("boost"))
		{ // failsafe
			focusCost = (double.Parse(lvlMin) * 5 * 2);
		}

		buildingStatsText.text = buildingStats;
		keyCountText.text = "<sprite=5>" + Player.keys.ToString("n0");
		// keysSpent is shown as the percent boost, rounded to a whole number.
		totalEarnBoostText.text = "Game Earning\nBoost: <b><color=#008331FF>+" + Mathf.RoundToInt((float)Player.keysSpent) + "%";
	}

	void NextBuilding(int dir)
	{
		List<DSO> curinfs = lockedCat ? lockedInfos : unlockedInfos;
		if (OrigTabBtn.interactable == false)
		{
			curinfs = origInfos;
		}

		// Wraps at both ends. A focused building missing from the list (index -1) moves to the
		// first entry going right and to the last entry going left.
		int index = curinfs.IndexOf(focusDSO);
		int nextIndex = index + dir;
		if (nextIndex < 0)
		{
			nextIndex = curinfs.Count - 1;
		}
		else if (nextIndex > curinfs.Count - 1)
		{
			nextIndex = 0;
		}
		NBSoundManager.PlaySound("woosh");
		SetDSO(curinfs[nextIndex]);
	}

	public void LeftTapped()
	{
		NextBuilding(-1);
	}

	public void RightTapped()
	{
		NextBuilding(1);
	}

	public void UnlockedTabTapped()
	{
		Debug.Log("UnlockedTabTapped");
		CloseTapped(false);
		Hud.ShowBuildingShop(false, false, null);
	}

	public void LockedTabTapped()
	{
		Debug.Log("LockedTabTapped");
		CloseTapped(false);
		Hud.ShowBuildingShop(true, false, null);
	}

	public void OrigTabTapped()
	{
		Debug.Log("OrigTabTapped");
		CloseTapped(false);
		Hud.ShowBuildingShop(false, true, null);
	}

	void SetUpgradeBtnText()
	{
		// The title reflects ownership only; the price is shown either way.
		upgradeBtnTitle.text = Player.buildings.ContainsKey((string)focusDSO["fab"]) ? "Unlocked!" : "Unlock";
		upgradeBtnText.text = "<sprite=2>" + focusCost.ToString("n0");
	}

	void CheckUpgradeBtnEnabled()
	{
		// Both amounts use .NET's default banker's rounding before the comparison, so 224.6 bux
		// affords 225 but 224.5 does not, because it rounds to 224. An owned building never
		// enables the button.
		upgradeButton.interactable = !Player.buildings.ContainsKey((string)focusDSO["fab"]) && (Math.Round(Player.bux) >= Math.Round(focusCost));
	}

	public void UpgradeTapped()
	{
		// Ownership is stored under the prefab name with the value 1; the refresh below then
		// changes the title to "Unlocked!" and disables the button.
		if (!Player.buildings.ContainsKey((string)focusDSO["fab"]))
		{ // first time, unlocked by bux
			string fabName = (string)focusDSO["fab"];
			Player.buildings.Add(fabName, 1);
			Player.bux -= focusCost;
		}

		NBSoundManager.PlaySound("Construction");
		UpdateLotInfo();
		SetUpgradeBtnText();
		CheckUpgradeBtnEnabled();
		// Progress is saved on every tap, whether or not anything was bought.
		Player.Save();
	}

	public void CloseTapped()
	{
		CloseTapped(true);
	}

	/// <summary>
	/// Clears Hud's record of the open menu and restores its buttons before this screen is
	/// destroyed; the tab handlers call this before opening the next shop.
	/// </summary>
	public void CloseTapped(bool showMainMenu)
	{
		Debug.Log("CloseTapped()");
		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons(false);
		Destroy(gameObject);
	}
}
