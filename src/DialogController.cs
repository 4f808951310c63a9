/*
 * Presents one dialog described by a DlgStub: LoadStub fills the labels, hides the buttons whose
 * option text is empty and can show a prefab model. A button tap plays the dismiss animations and
 * hands the button index to the stub's callback at once. After a short delay the dialog is
 * dequeued from NavController and destroyed.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{

	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI bodyLabel;
	public TextMeshProUGUI leftButtonLabel;
	public TextMeshProUGUI rightButtonLabel;
	public GameObject leftButtonObj;
	public GameObject rightButtonObj;
	public GameObject bgButton;
	public GameObject panel;
	public GameObject modelHolder;
	public DlgStub stub;
	public Image sprite;
	public Image titleSprite;
	private Animator bgAnimator;
	private Animator panelAnimator;

	void Start()
	{
		bgAnimator = bgButton.GetComponent<Animator>();
		panelAnimator = panel.GetComponent<Animator>();
		Debug.Log("Screen width: " + Screen.width);
		Debug.Log("Dialog Start");
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void LoadStub(DlgStub stb)
	{
		stub = stb;
		titleLabel.text = stub.title;
		bodyLabel.text = stub.body;

		leftButtonLabel.text = stub.leftOption;
		rightButtonLabel.text = stub.rightOption;

		if (stub.rightOption == string.Empty && stub.leftOption == string.Empty)
		{
			rightButtonObj.SetActive(false);
			leftButtonObj.SetActive(false);
		}
		else if (stub.rightOption == string.Empty)
		{
			rightButtonObj.SetActive(false);
			RectTransform rtF = leftButtonObj.GetComponent<RectTransform>();
			// A lone button keeps its anchor width but is centred: anchors 0.1 to 0.4 (width 0.3)
			// become 0.35 to 0.65.
			var r = rtF.anchorMax.x - rtF.anchorMin.x;
			rtF.anchorMin = new Vector2(0.5f - r / 2, rtF.anchorMin.y);
			rtF.anchorMax = new Vector2(0.5f + r / 2, rtF.anchorMax.y);
		}
		else if (stub.leftOption == string.Empty)
		{
			leftButtonObj.SetActive(false);
			RectTransform rtF = rightButtonObj.GetComponent<RectTransform>();
			var r = rtF.anchorMax.x - rtF.anchorMin.x;
			rtF.anchorMin = new Vector2(0.5f - r / 2, rtF.anchorMin.y);
			rtF.anchorMax = new Vector2(0.5f + r / 2, rtF.anchorMax.y);
		}


		if (!string.IsNullOrEmpty(stub.modelPath))
		{
			GameObject newObj = Instantiate(Resources.Load("Prefabs/" + stub.modelPath)) as GameObject;
			newObj.transform.SetParent(modelHolder.transform, false);
			newObj.transform.Rotate(Vector3.up, 45);
			// Model prefabs default to scale 8; names starting with "32" or "64" pick those
			// scales, giving factors 32/8 = 4, 32/32 = 1 or 32/64 = 0.5.
			int scale = 8;
			if (stub.modelPath.StartsWith("32"))
			{
				scale = 32;
			}

			if (stub.modelPath.StartsWith("64"))
			{
				scale = 64;
			}

			float scaleFactor = 32f / scale;


			newObj.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

			// Includes inactive children, so every part of the model is moved to the UI layer.
			foreach (Transform t in newObj.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.layer = LayerMask.NameToLayer("UI");
			}
		}

		// The panel starts fully transparent.
		panel.GetComponent<CanvasGroup>().alpha = 0;
		Debug.Log("Dialog Loaded Stub");



	}

	public void LeftButtonTapped()
	{
		// Dismissal starts before the callback, and the callback runs right away while this dialog
		// is still queued.
		dismiss();

		stub.InvokeSelection(0);
	}

	public void RightButtonTapped()
	{
		dismiss();

		stub.InvokeSelection(1);
	}

	public void dismiss()
	{
		NBSoundManager.PlaySound("woosh");
		Debug.Log("DLG dismiss()");
		bgAnimator.CrossFade("DialogBGFadeOut", 0.0f);
		panelAnimator.CrossFade("DlgPanelAway", 0.0f);

		// 9/54 is about 0.167 seconds, the wait before dequeuing and destroying.
		StartCoroutine(WaitThenDestroy(9.0f / 54.0f));
	}

	private IEnumerator WaitThenDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		Debug.Log("DESTROY DLG");
		NavController.DequeueDialog();
		Destroy(gameObject);
	}
}
