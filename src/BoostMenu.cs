/*
 * Runs the boost shop panel: double time from a video ad, a permanent infinite upgrade bought in
 * the store, and two fast forwards paid in bux. Awake writes the first labels. Update rewrites
 * them every frame, recomputing the fast forward payouts from the current earn rate, and sets
 * which buttons are enabled. A purchase or finished ad changes Player state and then CloseTapped
 * destroys the panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BoostMenu : MonoBehaviour
{
	public Button		doubleTimeButton;
	public Button		infiniteButton;
	public Button		restoreButton;
	public Button		ff1Button;
	public Button		ff2Button;
    public Button       dtButton;

    /// <summary>
    /// Base double time length in minutes; the EpicDTAmt upgrade value is added to it wherever it
    /// is used.
    /// </summary>
    public static int   dtDuration = 10;

	int			ff1Duration 	= 10;	// min
	int			ff1Cost 		= 50;	// bux

	int			ff2Duration 	= 60;	// min
	int			ff2Cost 		= 250;	// bux

	void Awake ()
	{
		// The restore purchases button exists only on the iPhone player.
		restoreButton.gameObject.SetActive (Application.platform == RuntimePlatform.IPhonePlayer);

		infiniteButton.GetComponentInChildren<TextMeshProUGUI>().text = "Infinite Double Time\n"
			+"<size=-8><color=#666666>"
			+"Permanent\n"
			+(Player.infinite ? "Purchased" : NBUnityIAPManager.PriceStrForProd (NBUnityIAPManager.PROD_INFINITE));

		doubleTimeButton.GetComponentInChildren<TextMeshProUGUI>().text = "Double Time\n"
            +"<size=-8><color=#666666>"
            + (dtDuration + UpgradeDefs.GetVar(UpgradeVar.EpicDTAmt)).ToString ("n0") + "m playtime duration\n(video ad)";

		ff1Button.GetComponentInChildren<TextMeshProUGUI>().text = "Fast Forward\n"
			+"<size=-8><color=#666666>"
			+ff1Duration.ToString ("n0") + "m</color>\n<sprite=2> "+ff1Cost.ToString ("n0");

		ff2Button.GetComponentInChildren<TextMeshProUGUI>().text = "Fast Forward\n"
			+"<size=-8><color=#666666>"
			+ff2Duration.ToString ("n0") + "m</color>\n<sprite=2> "+ff2Cost.ToString ("n0");

        NBSoundManager.PlaySound("Close");
	}

	// Update is called once per frame
	void Update ()
	{
		infiniteButton.GetComponentInChildren<TextMeshProUGUI>().text = "Infinite Double Time\n"
			+"<size=-8><color=#666666>"
			+"Permanent\n"
			+(Player.infinite ? "Purchased" : NBUnityIAPManager.PriceStrForProd (NBUnityIAPManager.PROD_INFINITE));

		infiniteButton.interactable = !Player.infinite;

        // Double time can be started only while no boost is running and infinite is not owned.
        doubleTimeButton.interactable = (!Player.infinite && (Player.boostLeft <= 0d));

        // The payout is earnRate times seconds: with earnRate 5, ten minutes gives 5 * 10 * 60 =
        // 3000.
        double ff1Amount = Player.earnRate * ff1Duration * 60d;
		ff1Button.GetComponentInChildren<TextMeshProUGUI>().text = "Fast Forward\n"
			+"<size=-8><color=#666666>"
			+ff1Duration.ToString ("n0") + "m: + <sprite=1>"+Hud.PreSufStr (ff1Amount)+Hud.NumSuffix (ff1Amount, false)+"</color>\n<sprite=2> "+ff1Cost.ToString ("n0");

        double ff2Amount = Player.earnRate * ff2Duration * 60d;
		ff2Button.GetComponentInChildren<TextMeshProUGUI>().text = "Fast Forward\n"
			+"<size=-8><color=#666666>"
			+ff2Duration.ToString ("n0") + "m: + <sprite=1>"+Hud.PreSufStr (ff2Amount)+Hud.NumSuffix (ff2Amount, false)+"</color>\n<sprite=2> "+ff2Cost.ToString ("n0");

			// Bux is rounded before the compare, so a balance of 49.6 counts as 50 and enables the
			// first fast forward.
			ff1Button.interactable = (Mathf.Round ((float)Player.bux) >= ff1Cost);
			ff2Button.interactable = (Mathf.Round ((float)Player.bux) >= ff2Cost);

		// Check for back button
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			CloseTapped ();
		}

		// Secret 4 finger touch to expire the double time
		if (Input.touchCount == 4)
		{
			Player.boostLeft = 0;
		}

        NBAdManager.Update();
	}

	public void InfiniteTapped ()
	{
		Debug.Log ("Infinite Tapped!");
		NBUnityIAPManager.BeginPurchase (NBUnityIAPManager.PROD_INFINITE);
	}

	public void DoubleTimeTapped ()
	{
		Debug.Log ("DoubleTimeTapped");

		// Ad Offer / Agreement
		if (!NBAdManager.adsOffered)
		{
			// The first request shows the ad agreement instead; the ad then plays from
			// HandleVideoDlg.
			NavController.ShowDialog(string.Empty, City.AD_AGREEMENT, "No", "Yes", HandleVideoDlg, null, null);
			return ;
		}

		// Ad blocked by user choice
		if (NBAdManager.adsDisabled)
		{
			string adsBlockedTitle = "Videos Disabled";
			string adsBlockedMsg = "Video Offers have been disabled in the game's settings.";
            
			NavController.ShowDialog (adsBlockedTitle, adsBlockedMsg, string.Empty, "Continue", null, null, null);
			return ;
		}

        NBAdManager.PlayAd(videoFinished);
	}

	public void HandleVideoDlg (int btnIdx, DlgStub dlg)
	{
		// Any answer marks the offer as made, so the dialog appears only once.
		NBAdManager.adsOffered = true;

		// Agreeing turns videos on and plays the ad; double time starts when it has finished.
		if (btnIdx == 1)
		{
			NBAdManager.adsDisabled = false;

			NBAdManager.PlayAd(videoFinished);
		}
	}

	void videoFinished ()
	{
        // Stored in seconds: with EpicDTAmt 5 this is (10 + 5) * 60 = 900.
        Player.boostLeft = (dtDuration + UpgradeDefs.GetVar(UpgradeVar.EpicDTAmt)) * 60d; // Double time, mins to sec
		NBSocial.IncrementEvent (NBSocial.Evt_DoubleTimesStarted, 1);
		CloseTapped ();
	}

	public void FF1Tapped ()
	{
		// No balance check here; affordability rests on the interactable flag that Update sets.
		Player.bux -= ff1Cost;
		DoFF (ff1Duration);
	}

	public void FF2Tapped ()
	{
		Player.bux -= ff2Cost;
		DoFF (ff2Duration);
	}

	void DoFF (int mins)
	{
        NBSoundManager.PlaySound("bank");
		City.instance.ApplyFastForward (mins);
	}

	public void RestoreTapped ()
	{
		Debug.Log ("RestoreTapped()");
		NBUnityIAPManager.RestorePurchases ();
	}

	public void CloseTapped ()
	{
		Debug.Log ("CloseTapped()");
		// Clearing showingMenu and unhiding the HUD buttons before Destroy hands control back to
		// the HUD; both Escape and a finished ad end up here.
		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons (false);
		Destroy (gameObject);
	}
}
