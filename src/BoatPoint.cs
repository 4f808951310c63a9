using UnityEngine;

public class BoatPoint : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Editor-only marker: a translucent magenta sphere of radius 5 shows where the point sits.
	/// </summary>
	void OnDrawGizmos ()
	{
		Vector3 pos = transform.position;
		Gizmos.color = new Color (1.0f, 0.0f, 1.0f, 0.25f);
		Gizmos.DrawSphere (pos, 5f);
	}
}
