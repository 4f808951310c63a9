using UnityEngine;

public class Progress : MonoBehaviour {
    public GameObject fill;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetProgress(float p)
    {
        // p = 0.5 gives x scale 5 against the fixed 10 on y and z.
        fill.transform.localScale = new Vector3(p * 10, 10, 10);
    }
}
