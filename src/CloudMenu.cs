/*
 * Drives the cloud-sync menu: the player types either an email address or an emailed activation
 * code on the touch keyboard, and the menu sends it through NBSync and reports the outcome in
 * dialogs. Update works as a small state machine: a finished keyboard entry or an email-button tap
 * shows a loading dialog and records a blocking reason. The matching request is sent only on a
 * later frame, once that loading dialog is the one on screen. Each response handler first removes
 * the loading dialog if it is still current, then shows a result dialog. When a code belongs to
 * another player, the static temporary fields carry that player's details from the response to the
 * confirmation dialog's callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CloudMenu : MonoBehaviour
{
	public Button pCodeBtn;
	public Button pEmailBtn;
	public TextMeshProUGUI pCodeLbl;
	public TextMeshProUGUI pEmailLbl;
	public TextMeshProUGUI pCodeDesc;
	public TextMeshProUGUI pEmailDesc;

	/// <summary>
	/// Says what Update should send once the loading dialog is showing; NONE means nothing is
	/// pending.
	/// </summary>
	enum blockingReasonType
	{
		NONE,
		SUBMIT_EMAIL,
		SUBMIT_CODE,
		UPDATE_REG
	}

	private string loadingDlgMsg = "Loading...";
	/// <summary>
	/// PlayerPrefs key holding the UTC tick count at which an activation email was last reported as
	/// sent.
	/// </summary>
	private static string actEmailPrefKey = "act_email_sent";

	/// <summary>
	/// PlayerPrefs key holding the last address submitted; while it exists the age prompt is
	/// skipped and the email description names the address.
	/// </summary>
	private static string actEmailAddrKey = "actEmailAddress";

	private TouchScreenKeyboard keyboard;


	/// <summary>
	/// Static because the dialog callbacks receive only a button index and stub, so a code response
	/// parks the other player's ID, salt and email here until the Sync choice is made.
	/// </summary>
	private static string _tmpPlayer;
	private static string _tmpSalt;

	private static string _tmpEmail;

	private blockingReasonType blockingReason = blockingReasonType.NONE;

	/// <summary>
	/// Trimmed input waiting to be sent; cleared once the email or code request has been made.
	/// </summary>
	private string blockingStr;
	// Use this for initialization
	void Start()
	{
		pCodeLbl.text = NBSync.playerID;
		if (NBSync.playerRegistered)
		{
			if(Player.playerEmail != null){
				pEmailLbl.text = Player.playerEmail;
			}else{
				pEmailLbl.text = "Click to update"; 
			}
		}
		else
		{
			// An unregistered player who already submitted an address sees it in the email
			// description.
			if (PlayerPrefs.HasKey(actEmailAddrKey))
			{
				SwitchEmailDescription();
			}
		}
	}


	// Update is called once per frame
	void Update()
	{
		if (keyboard != null)
		{
			if (keyboard.done)
			{
				NavController.ShowDialog("", loadingDlgMsg, "", "");
				print("User input is: " + keyboard.text);
				// Any text containing '@' is treated as an email; everything else is a code with
				// letters O and o turned into zeros, so "AbO1" is sent as "Ab01".
				if (keyboard.text.Contains("@"))
				{
					blockingStr = keyboard.text.Trim();
					blockingReason = blockingReasonType.SUBMIT_EMAIL;
				}
				else
				{
					blockingStr = keyboard.text.Trim();
					blockingStr = blockingStr.Replace('O', '0');
					blockingStr = blockingStr.Replace('o', '0');

					blockingReason = blockingReasonType.SUBMIT_CODE;
				}

				// Dropping the keyboard makes sure the finished entry is handled only once.
				keyboard = null;
			}
		}

		if (blockingReason != blockingReasonType.NONE)
		{
			// Waits until the loading dialog is current, so the request starts only after it is on
			// screen and the response handler's check can find and clear it.
			if (NavController.IsShowingDialog() && NavController.CurrentDialog().bodyLabel.text == loadingDlgMsg)
			{
				if (blockingReason == blockingReasonType.SUBMIT_EMAIL)
				{
					NBSync.registerEmail(blockingStr, HandleRegisterResponse);

					// Stored as soon as the request is started, whatever its result, so the next
					// tap skips the age prompt.
					PlayerPrefs.SetString(actEmailAddrKey, blockingStr);

					blockingStr = null;
					blockingReason = blockingReasonType.NONE;
				}
				else if (blockingReason == blockingReasonType.SUBMIT_CODE)
				{
					NBSync.registerCode(blockingStr, HandleCodeResponse);
					blockingStr = null;
					blockingReason = blockingReasonType.NONE;
				}
				else if (blockingReason == blockingReasonType.UPDATE_REG)
				{
					NBSync.getUpdatePlayerDetails(HandleUpdatePlayer);
					blockingReason = blockingReasonType.NONE;
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseTapped();
		}
	}

	public void EmailBtnTapped()
	{
		if (NBSync.playerRegistered)
		{
			NavController.ShowDialog("", loadingDlgMsg, "", "");
			blockingReason = blockingReasonType.UPDATE_REG;
		}
		else if (!PlayerPrefs.HasKey(actEmailAddrKey))
		{
			// The age prompt appears only before any address was stored; its right button (index
			// 1) opens the keyboard through ageDlg.
			NavController.ShowDialog("Cloud Services", "You must be 16 years of age or older to use cloud services.",
				"Cancel", "I am 16+", ageDlg);
		}
		else
		{
			ageDlg(1, null);
		}


		Debug.Log("EmailBtnTapped");
	}

	private void HandleUpdatePlayer(bool success)
	{
		if (NavController.IsShowingDialog() && NavController.CurrentDialog().bodyLabel.text == loadingDlgMsg)
		{
			NavController.ClearCurrentDialog();
		}

		if (success)
		{
			// The callback can arrive after the menu was destroyed; Unity's null comparison then
			// skips touching the label.
			if (NBSync.playerRegistered && this != null)
			{
				if (Player.playerEmail != null)
				{
					pEmailLbl.text = Player.playerEmail;
				}
				else
				{
					pEmailLbl.text = "Click to update";
				}
			}
		}
		else
		{
			NavController.ShowDialog("", "There was an error updating your sync profile.");
		}
	}

	public void CloseTapped()
	{
		Debug.Log("CloseTapped()");


		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons();
		Destroy(gameObject);
		Hud.ShowMainMenu();
	}

	public void ageDlg(int btnIdx, DlgStub dlg)
	{
		if (btnIdx == 1)
		{
			keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.EmailAddress, false, false, false, false);
		}
	}

	public void HandleRegisterResponse(bool success, bool newDevice)
	{
		if (NavController.IsShowingDialog() && NavController.CurrentDialog().bodyLabel.text == loadingDlgMsg)
		{
			NavController.ClearCurrentDialog();
		}

		if (success)
		{
			NavController.ShowDialog("", "An activation email has been sent! Please check your email for further instructions.");
			PlayerPrefs.SetString(actEmailPrefKey, DateTime.UtcNow.Ticks.ToString());

			// The menu may have been closed while the request was pending.
			if (this != null) SwitchEmailDescription();
		}
		else
		{
			NavController.ShowDialog("", "There was an error sending your email. Please try again later");
		}
	}

	public void HandleCodeResponse(bool success, string playerID, string playerSalt, string playerEmail)
	{
		if (NavController.IsShowingDialog() && NavController.CurrentDialog().bodyLabel.text == loadingDlgMsg)
		{
			NavController.ClearCurrentDialog();
		}

		if (success)
		{
			// A code for the current player completes registration; a code for another player
			// instead asks whether to switch to that player.
			if (playerID.Equals(Player.playerID))
			{
				NavController.ShowDialog("Registration Complete.", "Enjoy device syncing and game backups!");
				if (this != null) pEmailLbl.text = playerEmail;
			}
			else
			{
				_tmpPlayer = playerID;
				_tmpSalt = playerSalt;
				_tmpEmail = playerEmail;
				NavController.ShowDialog("", "This email address has been used to activate a previous device. Would you like to enable sync and load your cloud save onto this device?", "Cancel", "Sync", HandlePlayerChange);
			}
		}
		else
		{
			NavController.ShowDialog("Activation error.", "Emailed codes are single-use and are valid for 24 hrs.");
		}
	}

	/// <summary>
	/// Same decisions as HandleCodeResponse but with no label updates or loading-dialog clearing,
	/// so it can run with no menu instance.
	/// </summary>
	public static void StaticHandleCodeResponse(bool success, string playerID, string playerSalt, string playerEmail)
	{
		if (success)
		{
			if (playerID.Equals(Player.playerID))
			{
				NavController.ShowDialog("Registration Complete.", "Enjoy device syncing and game backups!");
			}
			else
			{
				_tmpPlayer = playerID;
				_tmpSalt = playerSalt;
				_tmpEmail = playerEmail;
				NavController.ShowDialog("", "This email address has been used to activate a previous device. Would you like to enable sync and load your cloud save onto this device?", "Cancel", "Sync", HandleStaticPlayerChange);
			}
		}
		else
		{
			NavController.ShowDialog("Activation error.", "Emailed codes are single-use and are valid for 24 hrs.");
		}
	}

	public static void HandleStaticPlayerChange(int buttonIdx, DlgStub dlg)
	{
		if (buttonIdx == 1)
		{
			NBSync.switchRegisteredPlayer(_tmpPlayer, _tmpSalt, _tmpEmail);
			NavController.ShowDialog("Activation Complete.", "Enjoy device syncing and game backups!");
		}
	}

	public void HandlePlayerChange(int buttonIdx, DlgStub dlg)
	{
		// Index 1 is the Sync button; the labels change before NBSync switches to the parked
		// player.
		if (buttonIdx == 1)
		{
			pEmailLbl.text = _tmpEmail;
			pCodeLbl.text = _tmpPlayer;
			NBSync.switchRegisteredPlayer(_tmpPlayer, _tmpSalt, _tmpEmail);
			NavController.ShowDialog("Activation Complete.", "Enjoy device syncing and game backups!");
		}
	}

	private void SwitchEmailDescription()
	{
		string lastEmailSubmitted = PlayerPrefs.GetString(actEmailAddrKey);
		if (!string.IsNullOrEmpty(lastEmailSubmitted))
		{
			pEmailDesc.text = "Enter activation code emailed to " + lastEmailSubmitted + ", or enter a new address.";
		}
	}
}
