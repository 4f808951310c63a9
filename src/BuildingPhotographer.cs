/*
 * Walks through every building definition, puts each model in front of the camera and saves a
 * square thumbnail into Resources/BThumbs. StartShoot checks that the game view is square, creates
 * the folder, hides this object's existing children and loads the first model. Update then
 * alternates between frames: one frame captures the current model, and the next destroys it and
 * loads the next definition. Once the index passes the last definition, the model is destroyed and
 * fabInfo is cleared. Only residential, business and service buildings are captured, but every
 * definition is loaded in turn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuildingPhotographer : MonoBehaviour
{
    GameObject fabGO;
    int fabIndex = -1;
    DSO fabInfo;

    /// <summary>
    /// Separates the capture frame from the advance frame, so each model is shown for a full frame
    /// before it is captured and replaced.
    /// </summary>
    bool doAdvance;

    // -------------------------------------------------------------------------
    void Start()
    {

    }

    // -------------------------------------------------------------------------
    void Update()
    {

        if (fabIndex >= 0 && fabIndex < BuildingDefs.infos.Count && fabGO != null && fabInfo != null)
        {
            if (!doAdvance)
            {
                var uType = (ZoneType)fabInfo["type"];

                if (uType == ZoneType.Residential ||
                    uType == ZoneType.Business ||
                    uType == ZoneType.Service)
                {
                    Debug.Log("Capturing screenshot: /Resources/BThumbs/" + fabInfo["fab"] + ".png");
                    // The file is named after the fab key, which is the key BuildingListItem uses
                    // to load it.
                    ScreenCapture.CaptureScreenshot(Application.dataPath + "/Resources/BThumbs/" + fabInfo["fab"] + ".png");
                }

                doAdvance = true;
            }
            else
            {
                fabIndex++;
                UpdateModel();
                doAdvance = false;
            }
        }
        else
        {
            // This branch runs while idle and after the last definition, and it removes any model
            // left over.
            fabInfo = null;

            if (fabGO != null)
            {
                DestroyImmediate(fabGO, true);
            }
        }
    }

    // -------------------------------------------------------------------------
    void UpdateModel()
    {
        if (fabGO != null)
        {
            DestroyImmediate(fabGO, true);
        }

        fabInfo = null;

        // When the index has reached the end, fabInfo stays null and no model is created, which
        // sends Update into its cleanup branch.
        if (fabIndex < BuildingDefs.infos.Count)
        {
            fabInfo = BuildingDefs.infos[fabIndex];

            string fabPath = "Prefabs/" + fabInfo["fab"];

            Debug.Log("Instantiate: " + fabPath);

            fabGO = Instantiate(Resources.Load(fabPath)) as GameObject;

            fabGO.transform.SetParent(this.gameObject.transform, false);

            // Lowers the model by a quarter of its rendered height.
            var floorOffset = fabGO.GetComponentInChildren<MeshRenderer>().bounds.size.y / 4f;

            fabGO.transform.localPosition = new Vector3(fabGO.transform.localPosition.x,
                -floorOffset, fabGO.transform.localPosition.z);

            // Scales the model to fit 32 units by its definition size; size 64 gives 0.5.
            var scale = 32f / (int)fabInfo["size"];

            fabGO.transform.localScale = new Vector3(scale, scale, scale);

            Camera.main.backgroundColor = ZoneColors.TypeColor((ZoneType)fabInfo["type"]);
        }
    }

    // -------------------------------------------------------------------------
    public void StartShoot()
    {
        // Thumbnails must be square, so the shoot refuses to start on a non-square game view.
        if (Screen.width != Screen.height)
        {
            Debug.LogError("Game view isn't set to a square!!!");
            return;
        }

        Debug.Log("Starting photo shoot!");

        // make dir
        System.IO.Directory.CreateDirectory(Application.dataPath + "/Resources/BThumbs");

        // deactivate all children but this one
        foreach (var t in this.gameObject.GetComponentsInChildren<Transform>(true))
        {
            // Hides every descendant of this object except itself; models created later are
            // parented here and stay active.
            if (t != this.transform)
            {
                t.gameObject.SetActive(false);
            }
        }

        fabIndex = 0;

        UpdateModel();
    }
}
