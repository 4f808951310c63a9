/*
 * A single persistent object receives sync items and turns them into rewards. Init creates its
 * host once and keeps it across scene loads. Start subscribes HandleSyncItems and then requests
 * items, and each resume from pause requests them again. Each valid item shows a dialog. The key,
 * bux and coin grants are applied only in that dialog's callback, which then saves the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCSyncItems : MonoBehaviour {
    static GameObject _gameObject;
    public static BCSyncItems instance;
    public static void Init(){
		// Calling Init again after the host exists does nothing.
		if ( _gameObject != null ) return;
        _gameObject = new GameObject("BC Sync Items");
        DontDestroyOnLoad(_gameObject);
        instance = _gameObject.AddComponent<BCSyncItems>();
    }

    public void Start() {
        NBSyncItems.Init();
        // The handler is subscribed before the request, so the reply is not missed.
        NBSyncItems.SignalSyncItemsRecieved += HandleSyncItems; 
        NBSyncItems.getSyncItems();
    }

    private void OnApplicationPause(bool paused) {
        NBUtils.Log("Paused: " + paused);
        // Items are requested only on resume, not on pause.
        if ( !paused  ) {
            NBSyncItems.getSyncItems();
        }
    }

    public void HandleSyncItems(List<NBSyncItem> items) {
        for(int i=0; i<items.Count; i++) {

            NBSyncItem item = items[i];
            // An item string has the form letter:amount. For example "k:3" shows "...3 Keys", and
            // pressing OK adds 3 keys.
            string[] itemStrs = item.itemStr.Split(':');

            // Items with no colon-separated amount, or whose itemFrom is not "1", are ignored.
            if ( itemStrs.Length > 1 && item.itemFrom == "1" ) {
                if ( itemStrs[0] == "d" ) {
                    // add boost
					Player.infinite = true;
                    NavController.ShowDialog(string.Empty, "VelreBex sent you Infinite Double Time", string.Empty, "OK", null);
                    continue;
                }

                // A non-numeric amount makes int.Parse throw, which ends the loop.
                int amt = int.Parse( itemStrs[1] );
                // The "n0" format groups thousands in the current culture, for example 1234
                // becomes "1,234". A letter other than k, b or c builds this text but shows no
                // dialog.
                string txt = "VelreBex sent you " + amt.ToString("n0") + " ";
                if ( itemStrs[0] == "k" ) {
                    //add keys
                    if ( amt == 1 ) {
                        txt += "Key";
                    } else {
                        txt += "Keys";
                    }
                    NavController.ShowDialog(string.Empty, txt, string.Empty, "OK", keysDlg, amt);
                } else if ( itemStrs[0] == "b" ) {
                    //add buxs
                    txt += "Bux";
                    NavController.ShowDialog(string.Empty, txt, string.Empty, "OK", buxDlg, amt);
                } else if ( itemStrs[0] == "c" ) {
                    if ( amt == 1 ) {
                        txt += "Coin";
                    } else {
                        txt += "Coins";
                    }
                    NavController.ShowDialog(string.Empty, txt, string.Empty, "OK", coinsDlg, amt);
                }
                
            }
        }
    }

    public void keysDlg(int btnIdx, DlgStub dlg) {
        // The amount was stored as the dialog's data when it was shown, and it is unboxed here.
        // Which button was pressed is ignored.
        int amt = (int)dlg.data;
        Player.keys += amt;
        Player.Save();
    }
    public void buxDlg(int btnIdx, DlgStub dlg) {
        int amt = (int)dlg.data;
        Player.bux += amt;
        Player.Save();
    }
    public void coinsDlg(int btnIdx, DlgStub dlg) {
        int amt = (int)dlg.data;
        Player.coins += amt;
        Player.Save();
    }
}
