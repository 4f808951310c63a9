/*
 * Shows the prestige screen, where the player gives up the current city's progress for keys. Awake
 * fills the description and the button label before the first frame, and Start plays a sound and
 * stops the Hud's key highlight. Collecting asks for confirmation through a dialog, and
 * HandleCollectDialog applies the reset only on Confirm. Closing, by button or Escape, clears the
 * Hud's menu reference and destroys this object.
 */
using System;
using UnityEngine;
using TMPro;

public class KeyCollectMenu : MonoBehaviour {
	public TextMeshProUGUI description;
	public TextMeshProUGUI collectBtnLbl;

	void Start () 
	{
		NBSoundManager.PlaySound("Close");
		
		Hud.instance.SetKeysAttract(false);
	}

	void Awake()
	{
		string desc = description.text;
		// Both placeholders get the same lifetime total, spent keys plus held keys. For example,
		// 1200 spent and 300 held shows "1,500".
		desc = desc.Replace("[kspent]", (Player.keysSpent + Player.keys).ToString("n0"));
		desc = desc.Replace("[TEB]", (Player.keysSpent + Player.keys).ToString("n0"));
		
		description.text = desc;
		
		collectBtnLbl.text = "<sprite=5>+" + City.instance.KeysEarned().ToString("n0");
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseTapped ();
		}
	}

	public void CollectTapped()
	{
		NavController.ShowDialog("Prestige", "Are you sure you want to \n<b>return to City 1</b>\nand collect "+City.instance.KeysEarned()+" keys?", "Cancel", "Confirm", HandleCollectDialog);
	}

	/* HELPER FUNCTIONS */
	private void HandleCollectDialog(int btnIndex, DlgStub dlg)
	{
		if (btnIndex == 1)
		{
			// Keys are added before the score is submitted, so the board receives the new lifetime
			// total. Past earn rates are cleared both before and after City.instance.Advance().
			Player.keys += City.instance.KeysEarned();
			NBSocial.IncrementEvent(NBSocial.Evt_KeysCollected, (uint)City.instance.KeysEarned());
			// submit score
			NBSocial.SubmitScore(Player.keysSpent + Player.keys, NBSocial.BoardIdKeys);

			Player.coins = Player.StartCoins[0];
			Player.cityLvl = 1;
			Player.earnRate = 0;
			City.totalEarn = 0;
			Player.completions++;

			NBSoundManager.PlaySound("cheer");

			UpgradeDefs.ClearCounts();
			Player.pastEarnRates.Clear();
			
            City.instance.Advance();
			
			Player.pastEarnRates.Clear();
		}
	}

	public void CloseTapped()
	{
		Debug.Log ("CloseTapped()");

        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
		Destroy(gameObject);
	}
}
