/*
 * Runs the panel shown for a focused lot, mainly for buying an empty lot and zoning it. SetLot
 * must run before the first frame because Start and Update read the focused lot; it fills the
 * name, colour and level and plays a zone sound. Each frame the buy buttons are enabled by
 * comparing coins with the lot price, and the bulk button is refreshed from
 * City.AffordableLotsForSize. A single purchase zones the focused lot, while a bulk purchase zones
 * the nearest empty lots of the same size, choosing each zone type to balance the city. Both paths
 * recompute zone demand and close the panel.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EmptyFocus : MonoBehaviour
{
	public TextMeshProUGUI buildingNameText;
	public TextMeshProUGUI buildingLevelText;
	public TextMeshProUGUI buildingStatsText;
	public Button residentialButton;
	public Button serviceButton;
	public Button businessButton;
	public Button bulkButton;
	public TextMeshProUGUI bulkBtnText;
	public TextMeshProUGUI bulkBtnTitle;
	public TextMeshProUGUI businessBtnText;
	public TextMeshProUGUI businessBtnTitle;
	public TextMeshProUGUI residentialBtnText;
	public TextMeshProUGUI serviceBtnText;
	public TextMeshProUGUI resPercentText;
	public TextMeshProUGUI busPercentText;
	public TextMeshProUGUI servPercentText;
	private Lot focusLot;
	private int bulkLotCount;
	private double bulkLotCost;

	// Use this for initialization
	private void Start()
	{
		UpdateLotInfo();
	}

	// Update is called once per frame
	private void Update()
	{
		CheckUpgradeBtnEnabled();
		UpdateBulkCount();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseTapped();
		}
	}


	public void SetLot(Lot lot)
	{
		focusLot = lot;
		Debug.Log("rawLotLvl: " + lot.rawLotLvl);
		
		Color buildingColor = lot.IsEmpty() ? RXUtils.GetColorFromHex(0x333333) : ZoneColors.TypeColor(lot.type);
		(buildingNameText.transform.parent.gameObject.GetComponent<Image>()).color = buildingColor;

		// Empty lots are named by size: lotSize above 32 gives "Empty Large Lot", otherwise "Empty
		// Small Lot".
		string buildingName = lot.IsEmpty() ? ((lot.lotSize > 32 ? "Empty Large " : "Empty Small ") + "Lot") : (lot.buildingInfo["name"] as string);

		// A building whose fab key is in Player.buildings gets a " (Special)" suffix.
		if (!lot.IsEmpty() && Player.buildings.ContainsKey((string)lot.buildingInfo["fab"]))
		{
			buildingName = buildingName + " (Special)";
		}

		buildingNameText.text = buildingName;
		// The n0 format adds group separators, so level 1234 shows as "Level 1,234".
		buildingLevelText.text = lot.IsEmpty() ? "FOR SALE" : "Level " + lot.lotLvl.ToString("n0");
		
		if (lot.IsEmpty())
		{
		}else if (lot.type == ZoneType.Residential)
		{
			NBSoundManager.PlaySound("Residential");
		}else if (lot.type == ZoneType.Business)
		{
			NBSoundManager.PlaySound("Business");
		}else if (lot.type == ZoneType.Service)
		{
			NBSoundManager.PlaySound("Service");
		}else if (lot.type == ZoneType.Bank)
		{
			NBSoundManager.PlaySound("Bank");
		}else if (lot.type == ZoneType.Power)
		{
			NBSoundManager.PlaySound("Power");
		}
		
		UpdateLotInfo();
		UpdateBulkCount();
		
		if (lot.type == ZoneType.Residential)
		{
			Debug.Log("Residential Boost: " + UpgradeDefs.GetVar(UpgradeVar.ResEarnMult));
		}

		if (lot.type == ZoneType.Business)
		{
			Debug.Log("Business Boost: " + UpgradeDefs.GetVar(UpgradeVar.BusEarnMult));
		}

		if (lot.type == ZoneType.Service)
		{
			Debug.Log("Service Boost: " + UpgradeDefs.GetVar(UpgradeVar.ServEarnMult));
		}
	}

	private void UpdateLotInfo()
	{
		// Only empty lots change these buttons; for built lots they are left as they are.
		if (focusLot.IsEmpty())
		{
			buildingStatsText.text = "Buy this lot to allow construction and grow your city!";

			businessButton.gameObject.SetActive(true);
			residentialButton.gameObject.SetActive(true);
			serviceButton.gameObject.SetActive(true);
			CheckUpgradeBtnEnabled();
		}

		SetUpgradeBtnText();
	}

	private void SetUpgradeBtnText()
	{
		if (focusLot.IsEmpty())
		{
			double cost = City.LotPurchasePrice(focusLot);
			businessBtnTitle.text = "Buy & Zone\n<sprite=1><color=#000000>" + Hud.PreSufStr(cost) +
									Hud.NumSuffix(cost, false);

			residentialBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Residential) + ">" + City.DemandStringForZone(ZoneType.Residential) + " Demand";
			businessBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Business) + ">" + City.DemandStringForZone(ZoneType.Business) + " Demand";
			serviceBtnText.text = "<b><color=" + City.DemandColorForZone(ZoneType.Service) + ">" + City.DemandStringForZone(ZoneType.Service) + " Demand";

			// Shares are floored to whole percent, so 0.347 shows as 34%.
			resPercentText.text = "<b>Residential</b>\n" + Mathf.FloorToInt(City.instance.percentRes * 100) + "% of city";

			busPercentText.text = "<b>Business</b>\n" + Mathf.FloorToInt(City.instance.percentBus * 100) + "% of city";

			servPercentText.text = "<b>Service</b>\n" + Mathf.FloorToInt(City.instance.percentServ * 100) + "% of city";

		}
	}

	private void CheckUpgradeBtnEnabled()
	{
		
		if (focusLot.IsEmpty())
		{
			// One affordability test drives all three zone buttons, and their labels drop to half
			// alpha when the price is out of reach.
			businessButton.interactable = Player.coins >= City.LotPurchasePrice(focusLot);
			residentialButton.interactable = businessButton.interactable;
			serviceButton.interactable = businessButton.interactable;
			serviceBtnText.alpha = businessButton.interactable ? 1f :  0.5f;
			businessBtnText.alpha = serviceBtnText.alpha;
			residentialBtnText.alpha = serviceBtnText.alpha;
		}
	}

	public void BuildResidentialTapped()
	{
		if(CheckPower()){
			BuildSingleNewZone(ZoneType.Residential);
		}
	}

	public void BuildServiceTapped()
	{
		if(CheckPower()){
			BuildSingleNewZone(ZoneType.Service);
		}
	}
	

	public void BuildBusinessTapped()
	{
		if(CheckPower()){
			BuildSingleNewZone(ZoneType.Business);
		}
	}

	private void UpdateBulkCount()
	{
		// The bulk option stays hidden while the tutorial step is 0 or higher.
		if (Player.tutStep >= 0)
		{
			bulkButton.gameObject.SetActive(false);
			return;
		}
		
		bulkButton.gameObject.SetActive(true);
		DSO lotCountInfo = City.AffordableLotsForSize(focusLot);

		// Count and cost are kept in fields for BulkButtonTapped, so a tap acts on the values from
		// the latest refresh.
		bulkLotCount = (int)lotCountInfo["count"];
		bulkLotCost = (double)lotCountInfo["cost"];
		bulkBtnTitle.text = "Bulk Buy & Zone\n<sprite=1><color=#000000>"
										   + Hud.PreSufStr(bulkLotCost) +
										   Hud.NumSuffix(bulkLotCost, false);


		bulkBtnText.text = "Buy & Auto-Zone " + bulkLotCount + " " + (focusLot.lotSize > 32 ? "Large": "Small") + " Lots";
		bulkButton.interactable = bulkLotCount > 0;
		bulkBtnText.alpha = bulkButton.interactable ? 1f : 0.5f;
	}

	public void BulkButtonTapped()
	{
		if (bulkLotCount <= 0) return;

		int remainingLots = bulkLotCount;
		float resCount = 0;
		float busCount = 0;
		float servCount = 0;
		float multT = 0;

		List<DSO> emptyLots = new List<DSO>();

		for (int i = 0; i < City.instance.lots.Length; i++)
		{
			var tlot = City.instance.lots[i];
			// Built lots above raw level 1 are tallied per zone, a large lot (size over 32)
			// counting 4 and a small one 1.
			if (!tlot.IsSpecial() && tlot.rawLotLvl > 1)
			{
				multT = 1;
				if (tlot.lotSize > 32)
				{
					multT = 4;
				}
				if (tlot.type == ZoneType.Residential)
				{
					resCount += multT;
				}else if (tlot.type == ZoneType.Business)
				{
					busCount += multT;
				} else if (tlot.type == ZoneType.Service)
				{
					servCount += multT;
				} 
			} else if (!tlot.IsSpecial() && tlot.IsEmpty() && !tlot.isBuilding())
			{
				// Only empty lots of the focused lot's size are candidates; they are then sorted
				// by distance from the focused lot, nearest first.
				if (tlot.lotSize == focusLot.lotSize)
				{
					DSO lot = new DSO();
					lot["lot"] = tlot;
					lot["dist"] = (tlot.transform.position - focusLot.transform.position).magnitude;
					emptyLots.Add(lot);
				}

			}
		}


		emptyLots = emptyLots.OrderBy(dict => (float)dict["dist"]).ToList();

		while (remainingLots > 0 && emptyLots.Count > 0)
		{
			DSO lot = emptyLots[0];

			Lot _lot = (Lot) lot["lot"];

			// The zone with the smallest weighted count wins, ties going to Residential, then
			// Business: counts 5, 3, 3 pick Business.
			var type = ZoneType.Residential;
			var minBal = resCount;
			if (busCount < minBal)
			{
				type = ZoneType.Business;
				minBal = busCount ;
			}

			if (servCount < minBal)
			{
				type = ZoneType.Service;
			}
			
			
			// Only the last lot of the batch plays the build sound.
			BuildNewZone(_lot, type, remainingLots == 1);

			if (type == ZoneType.Residential)
			{
				resCount = resCount + (focusLot.lotSize > 32 ? 4 : 1);
			} else if (type == ZoneType.Business)
			{
				busCount = busCount + (focusLot.lotSize > 32 ? 4 : 1);
			} else if (type == ZoneType.Service)
			{
				servCount = servCount + (focusLot.lotSize > 32 ? 4 : 1);
			}
			remainingLots--;
			emptyLots.RemoveAt(0);
			
		}
		
		
		// The cost is deducted once, after all lots are zoned.
		Player.coins -= bulkLotCost;
		City.CalculateZoneDemands();
		
		CloseTapped();
	}

	private bool CheckPower()
	{
		return true;
	}

	private void HandlePowerLimitDlg(int bindex, DlgStub stub)
	{
		CloseTapped();
		Hud.ShowBuildingFocus(City.instance.powerLot);
	}

	private void BuildSingleNewZone(ZoneType zType)
	{
		Player.coins -= City.LotPurchasePrice(focusLot);
		
		BuildNewZone(focusLot, zType);
		
		City.CalculateZoneDemands();
		
		CloseTapped();
	}

	private void BuildNewZone(Lot withLot, ZoneType ztype, bool sound=true)
	{
		withLot.type = ztype;
		withLot.lotLvl = 2;
		City.instance.totalLotLvls++;
		City.instance.DoBuildingUpgrade(sound, withLot);
		// Level 2 is set again after the upgrade call, so the lot ends at level 2 whatever that
		// call changed.
		withLot.lotLvl = 2;
		if (MissionDefs.CurMissionType() == MissionType.BuyLand)
		{
			MissionDefs.SetProgress(1);
		}
		

		// popLimits is indexed from city level 1, so level 1 checks popLimits[0].
		if (City.instance.GetPopulation() >= City.popLimits[Player.cityLvl - 1])
		{
			NBSoundManager.PlaySound("cheer");
		}
	}


	public void CloseTapped()
	{
		Debug.Log("CloseTapped()");
		// Unlike the cloud menu, closing this panel does not reopen the main menu.
		Hud.instance.showingMenu = null;

		Hud.instance.HideButtons(false);
		
		Destroy(gameObject);
	}
}
