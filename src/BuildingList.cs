/*
 * Builds the scrolling catalogue of residential, business and service buildings and counts how
 * many of them the player has unlocked. Start runs once: it removes the placeholder item, creates
 * one BuildingListItem per matching definition in definition order, and sizes the content area so
 * that every row fits.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildingList : MonoBehaviour
{
    public GameObject ContentGO;
    public TextMeshProUGUI TitleText;

    // -------------------------------------------------------------------------
    void Start()
    {
        // clear out existing
        DestroyImmediate(ContentGO.GetComponentInChildren<BuildingListItem>().gameObject);

        var fabRes = Resources.Load("Prefabs/BuildingListItemFab");

        GameObject lastInst = null;

        int found = 0,
            total = 0;

        for (int i = 0; i < BuildingDefs.infos.Count; i++)
        {
            var dbInfo = BuildingDefs.infos[i];

            var uType = (ZoneType)dbInfo["type"];

            if (uType == ZoneType.Residential ||
                uType == ZoneType.Business ||
                uType == ZoneType.Service)
            {
                // A definition counts as unlocked when its fab key is in Player.buildings.
                if (Player.buildings.ContainsKey((string) dbInfo["fab"])) {
                    found++;
                }

                lastInst = Instantiate(fabRes) as GameObject;

                var bitem = lastInst.GetComponent<BuildingListItem>();
                // Each row gets its position among the listed buildings, not its index in
                // BuildingDefs.infos, because total counts only the three zone types.
                bitem.Populate(dbInfo, total);

                lastInst.transform.SetParent(ContentGO.transform, false);

                total++;
            }
        }

        if (lastInst != null) {
            // Height per row is the preferred height plus the layout spacing. For example, 12 rows
            // of 100 with spacing 10 make the content 1320 tall.
            var itemHeight = lastInst.GetComponent<LayoutElement>().preferredHeight + ContentGO.GetComponent<VerticalLayoutGroup>().spacing;
            Debug.Log("itemHeight: " + itemHeight);

            var rt = ContentGO.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * total);
            Vector3 curpos = rt.localPosition;
            // Setting y to 0 scrolls the content back to the top.
            rt.localPosition = new Vector3(curpos.x, 0, curpos.z);
        }

        TitleText.text = "Unlocked Buildings\n<size=-10><color=#777777>" + found + " of " + total;
    }

    // -------------------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {

    }

    // -------------------------------------------------------------------------
    public void CloseTapped()
    {
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
        Destroy(gameObject);
    }
}
