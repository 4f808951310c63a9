/*
 * Every five seconds the test destroys the previous prefab instance and places a fresh one on
 * theLot. Each new instance gets shadow and material settings and is moved to the MoneyShot layer.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {

	long lastInstantiate;
	GameObject lastCrane;
	public Lot theLot;

	// Use this for initialization
	void Start () {
		LoadFab();
	}
	
	// Update is called once per frame
	void Update () {
		// A tick is 100 ns, so 1,000,000 times 50 ticks equals 5 seconds.
		if (System.DateTime.Now.Ticks - lastInstantiate > 1000000L * 50)  {
			LoadFab();
			lastInstantiate = System.DateTime.Now.Ticks;
		}
	}

	void LoadFab() {
		if (lastCrane != null) {
			// DestroyImmediate removes the old instance before the new one is created, so only one
			// exists at a time.
			GameObject.DestroyImmediate(lastCrane);
		}
		lastCrane = GameObject.Instantiate(Resources.Load("Prefabs/power001")) as GameObject;
		lastInstantiate = System.DateTime.Now.Ticks;
		lastCrane.transform.SetParent(theLot.transform, false);
		lastCrane.transform.localPosition = new Vector3(0, -1, 0);
		lastCrane.name = lastCrane.name.Replace("(Clone)", string.Empty);
		// Here w holds the mesh height. Meshes shorter than 8 units cast no shadow.
		float w = lastCrane.GetComponentInChildren<MeshRenderer>().bounds.size.y;
		if (w < 8) {
			lastCrane.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		} else {
			lastCrane.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		}
		Material defShader = Resources.Load("Materials/default") as Material;
		// Only the first MeshRenderer found gets the default material and the shadow setting.
		lastCrane.GetComponentInChildren<MeshRenderer>().sharedMaterial = defShader;

		Transform[] allChildren = lastCrane.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren) {
			child.gameObject.layer = LayerMask.NameToLayer("MoneyShot");
		}
	}
}
