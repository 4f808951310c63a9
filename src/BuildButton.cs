/*
 * Handles presses on a build button. Button down records the press, resets the repeat delay and,
 * when the button is enabled, calls Hud.BuildButtonTapped and stamps the time. Button up clears
 * the press flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildButton : MonoBehaviour
{
	public Button					btn;
	public TextMeshProUGUI				priceLbl;

	bool isPressing;
	long lastTriggerTicks;

	long curRepeatDelay;
	/// <summary>
	/// DateTime ticks are 100 ns, so 5e6 ticks is 0.5 s and 1e6 is 0.1 s.
	/// </summary>
	long startRepeatDelay = (long)5e6;
	long minRepeatDelay = (long)1e6;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        // The price dims to half alpha whenever the button is disabled.
        priceLbl.alpha = btn.IsInteractable() ? 1.0f : 0.5f;
	}

	public void OnButtonDown ()
	{
        Debug.Log("BuildButton.OnButtonDown()");
		isPressing = true;
		curRepeatDelay = startRepeatDelay;
		Hud.instance.lastToggleTicks = System.DateTime.Now.Ticks;

		if (btn.IsInteractable ())
		{
            Hud.instance.BuildButtonTapped();
			lastTriggerTicks = System.DateTime.Now.Ticks; // Track time elapsed since interval
		}
	}

	public void OnButtonUp ()
	{
        Debug.Log("BuildButton.OnButtonUp()");
        isPressing = false;
	}
}
