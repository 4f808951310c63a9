/*
 * An empty MonoBehaviour with an explicit parameterless constructor and no behaviour.
 */
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;

public class PlayView : MonoBehaviour
{
	public PlayView()
	{
	}
}
