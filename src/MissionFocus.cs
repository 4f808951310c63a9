/*
 * Shows one mission in a popup: its title, its description with the need filled in, a rotated
 * model of the required building for HaveNumFabs missions, the reward, and a progress bar.
 * SetMission fills the view, and Update polls MissionDefs every frame to refresh the bar and
 * enable the collect button. Collecting completes the mission through MissionDefs, then shows the
 * next mission or closes the popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MissionFocus : MonoBehaviour
{
	DSO mission;
	public GameObject modelPos;
	public GameObject modelBG;
	public TextMeshProUGUI missionTitleText;
	public TextMeshProUGUI missionDescText;
	public Button collectButton;
	public TextMeshProUGUI collectBtnRew;
	public TextMeshProUGUI collectBtnTitle;
	public RectTransform progFill;

	void Start() 
	{
		NBSoundManager.PlaySound("Close");
	}

	void Update()
	{
		// This is polled every frame because progress changes outside this screen. SetMission must
		// have set mission before the first call.
		CheckCollectBtnEnabled();

		if (Input.GetKeyDown(KeyCode.Escape)) CloseTapped();
	}

	public void SetMission(DSO cMission)
	{
		if (cMission == null) return;

		// Removes any model left by a previous SetMission call, so showing the next mission does
		// not stack models.
		MeshRenderer[] mrs = modelPos.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in mrs) Destroy(mr.gameObject);
		modelBG.SetActive(false);

		mission = cMission;
		missionTitleText.text = (string)mission["title"];

		double num = (double)mission["need"];
		string numStr = Hud.PreSufStr(num) + Hud.NumSuffix(num);

		if ((MissionType)mission["type"] == MissionType.HaveNumFabs)
		{
			string fab = (string)mission["fab"];
			DSO info = BuildingDefs.infoWithFab(fab);
			// Buildings of size 32 are labelled small and all others large.
			if (info != null) numStr += " (" + ((int)info["size"] == 32 ? "small" : "large") + " " + info["type"] + ")";
			
			modelBG.SetActive(true);

			GameObject model = Instantiate(Resources.Load("Prefabs/" + fab)) as GameObject;
			
			// The true argument includes inactive children, so the whole model moves to the UI
			// layer.
			foreach (Transform child in model.GetComponentsInChildren<Transform>(true)) child.gameObject.layer = LayerMask.NameToLayer("UI");
			
			model.transform.SetParent(modelPos.transform, false);				
			model.transform.localPosition = Vector3.zero;
			model.transform.Rotate(Vector3.up,-45);
			
			BoxCollider bc = model.GetComponentInChildren<MeshRenderer>().gameObject.AddComponent<BoxCollider>();
			// Scales the larger of the collider height and the building size down to 32 units. For
			// example, size 64 and height 80 give 32/80 = 0.4, and size 32 with height 20 gives
			// 32/32 = 1. A fab with no definition is scaled by its height alone.
			float oldSize = bc.size.y, newSize = 32 / (info == null || oldSize > (int)info["size"] ? oldSize : (int)info["size"]);
			model.transform.localScale = new Vector3(newSize,newSize,newSize);
		}

		missionDescText.text = ((string)mission["desc"]).Replace("[need]",numStr);
		// This uses the reward of MissionDefs' current mission, not of cMission; the callers here
		// always pass the current mission.
		collectBtnRew.text = "<sprite=2> " + MissionDefs.RewardForCurrentMission().ToString("n0");
		CheckCollectBtnEnabled();
		Hud.instance.SetMissionAttract(false);
	}

	void CheckCollectBtnEnabled()
	{
		collectButton.interactable = MissionDefs.curMissionProg >= (double)mission["need"];
		collectBtnTitle.text = collectButton.interactable ? "Complete" : Hud.PreSufStr(MissionDefs.curMissionProg) + Hud.NumSuffix(MissionDefs.curMissionProg) + "/" + Hud.PreSufStr((double)MissionDefs.CurrentMission()["need"]) + Hud.NumSuffix((double)MissionDefs.CurrentMission()["need"]);
		// The bar's right anchor is progress divided by need, capped at 1. Progress 1 of need 2
		// fills half the bar, and progress 3 of need 2 fills all of it.
		progFill.anchorMax = new Vector2(Mathf.Min(1f, (float)(MissionDefs.curMissionProg / (double)mission["need"])), 1);
	}

	public void CollectTapped()
	{
		NBSoundManager.PlaySound("Bux");
		// The next mission starts with progress zeroed, so its button shows a count rather than
		// Complete until progress is added.
		MissionDefs.CompleteCurrentMission();
		Hud.instance.SetMissionAttract(false);

		// if no current mission, close screen
		if (MissionDefs.CurrentMission() == null) CloseTapped();

		// update to the new mission immediately
		else SetMission(MissionDefs.CurrentMission());
	}

	public void CloseTapped()
	{
		Debug.Log("CloseTapped()");
		Hud.instance.showingMenu = null;
		Hud.instance.HideButtons(false);
		Destroy(this.gameObject);
	}
}
