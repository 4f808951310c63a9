/*
 * Builds the car purchase list and its title. Start fills ContentGO with one CarListItem per
 * CarDefs.infos entry and sizes the content to fit them. Update shows the live car income and
 * closes the list on Escape. The static carUnlocked flag is cleared in Start, set by CarListItem
 * when a car is bought, and read by CloseTapped to advance the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class CarList : MonoBehaviour
{
    public GameObject ContentGO;
    public TextMeshProUGUI TitleText;

    public static bool carUnlocked = false;

    // Start is called before the first frame update
    void Start()
    {
        carUnlocked = false;

        // The template row is removed at once rather than at frame end, so only the generated rows
        // remain as children of the content.
        GameObject.DestroyImmediate(ContentGO.GetComponentInChildren<CarListItem>().gameObject);

        DSO uDef;

        var itemFab = Resources.Load("Prefabs/CarListItemFab");
        GameObject uItem = null;
        for (int i = 0; i < CarDefs.infos.Count; i++)
        {
            uDef = CarDefs.infos[i];
            GameObject cItem = Instantiate(itemFab) as GameObject;
            var item = cItem.GetComponent<CarListItem>();
            // Each row gets its list position, which it compares with City.carsUnlocked to decide
            // whether it is owned, buyable or locked.
            item.Populate(uDef, i);
            cItem.transform.SetParent(ContentGO.transform, false);
            uItem = cItem;
        }
        if (uItem != null)
        {
            float height = uItem.GetComponent<LayoutElement>().preferredHeight;
            height += ContentGO.GetComponent<VerticalLayoutGroup>().spacing;

            Debug.Log("itemHeight: " + height);

            // Content height is one item height plus spacing per car, minus the trailing gap:
            // height 100, spacing 10 and 5 cars give 110*5-10 = 540.
            ContentGO.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (height * CarDefs.infos.Count) - ContentGO.GetComponent<VerticalLayoutGroup>().spacing);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Income per second scales with game speed: 3 cars, CarEarnAmt 2, CarEarnMult 0.5,
        // VehicleEarnMult 0 and time scale 1 give 3*2*1.5*1 = 9.
        double carEarnRate = City.carsUnlocked * UpgradeDefs.GetVar(UpgradeVar.CarEarnAmt) *
            (1 + UpgradeDefs.GetVar(UpgradeVar.CarEarnMult)) * (1 + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult))
            * Time.timeScale;

        TitleText.text = "Active Cars: " + City.instance.roadCars.Count + "\n" +
            "<size=-10><color=#777777>earning  " +
            "<sprite=1>" + Hud.PreSufStr(carEarnRate) + Hud.NumSuffix(carEarnRate, false) + "/sec"
            ;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseTapped();
        }
    }

    public void CloseTapped() {
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
        gameObject.SetActive(false);

        // The tutorial moves past step 4 only if a car was bought since this list's Start cleared
        // the flag.
        if (Player.tutStep == 4 && carUnlocked) {
            Player.tutStep++;
            Hud.ShowCurrentTutStep();
        }
    }
}
