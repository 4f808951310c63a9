using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One row of the City Hall upgrade list. Regular tiers are paid in coins and open from their city
/// tier once the tier before is complete; tier 0 (epic) upgrades are paid in keys, which move into
/// Player.keysSpent and so keep their earnings bonus.
/// </summary>
public class UListItem : MonoBehaviour
{
    public TextMeshProUGUI uTitle, uDesc, uCount;
    public TextMeshProUGUI btnText, btnCost;
    public Image uIcon;
    public Button uBtn;
    public CanvasGroup cGroup;
    private DSO def;
    private string id;
    private int tier, max;

    void Update()
    {
        SetOpacity();
        UpdateVarLbls();
    }

    public void Populate(DSO uDef)
    {
        def = uDef;
        id = (string)def["id"];
        tier = (int)def["t"];
        max = (int)def["max"];
        int w = City.WorldNum();
        uTitle.text = (string)def["title" + w];
        uDesc.text = ((string)def["desc" + w]).Replace("[amt]", def["dispDelta"].ToString());
        btnText.text = (string)def["btn"];
        uIcon.overrideSprite = Resources.Load<Sprite>("Sprites/" + (string)def["icon" + w]);
        UpdateVarLbls();
        SetOpacity();
    }

    int Count()
    {
        return UpgradeDefs.uCounts.ContainsKey(id) ? UpgradeDefs.uCounts[id] : 0;
    }

    // The formula City.AUTOTryBuyUpgrade uses; keys are whole, so a key price is rounded up.
    double Price()
    {
        double p = Mathf.Pow((float)((double)def["bcp"] * UpgradeDefs.RefAmt), (float)(1 + (Count() + 1) * (double)def["eD"]));
        return tier == 0 ? System.Math.Ceiling(p) : p;
    }

    // Tier 1 has no tier before it; tier 0 is always open.
    bool IsOpen()
    {
        return tier == 0 || (((Player.cityLvl - 1) % 8) + 1 >= tier && (tier == 1 || UpgradeDefs.IsTierComplete(tier - 1)));
    }

    bool CanBuy()
    {
        return Count() < max && IsOpen() && (tier == 0 ? Player.keys : Player.coins) >= Price();
    }

    private void SetOpacity()
    {
        cGroup.alpha = IsOpen() ? 1f : 0.25f;
        uBtn.interactable = CanBuy();
    }

    private void UpdateVarLbls()
    {
        int count = Count();
        uCount.text = count + " / " + max;
        if (count >= max) {
            btnCost.text = "MAXED";
        } else {
            double cost = Price();
            btnCost.text = (tier == 0 ? "<sprite=5>" : "<sprite=1>") + Hud.PreSufStr(cost) + Hud.NumSuffix(cost, false);
        }
    }

    public void HandleUpgradeButton()
    {
        Debug.Log("Upgrade Button: " + uTitle.text);
        if (!CanBuy()) return;
        // Price is read before the count rises, so the price paid is the one shown.
        double cost = Price();
        if (tier == 0) {
            Player.keys -= cost;
            Player.keysSpent += cost;
        } else {
            Player.coins -= cost;
        }
        UpgradeDefs.uCounts[id] = Count() + 1;
        UpgradeDefs.IncVar((UpgradeVar)def["var"], (double)def["varDelta"]);
        Player.pig += tier;
        UpgradeList.upgradeMade = true;
        NBSoundManager.PlaySound("upgrade");
        UpdateVarLbls();
        Player.Save();
    }
}
