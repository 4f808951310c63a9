using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;
using TMPro;

/// <summary>
/// Photo mode overlay that frames the city, takes a screenshot and shares it once the flash fades.
/// </summary>
public class BokehCanvas : MonoBehaviour
{
	public static BokehCanvas instance;

	public GameObject	doneGO;
	public GameObject 	shutterGO;
    public GameObject   watermarkGO;
	public GameObject 	rotateGO;
	public Image    	shutterFlash;
    public RectTransform topBarRT;
    public RectTransform botBarRT;

    Texture2D           pendingScreenshot;

    Vector3	origCamPos;
    Quaternion origCamRot;

    void Awake ()
	{
		instance = this;
		// Starts hidden; ShowBokeh relies on the static instance set just above.
		ShowBokeh (false);
	}

	public static void ShowBokeh (bool vis) {
        instance.gameObject.SetActive(vis);

        if (vis)
        {
            // In portrait the world area is framed as a centred square with bars above and below.
            if (Screen.width > Screen.height)
            {
                // Landscape orientation. Hide the bars
                instance.topBarRT.gameObject.SetActive(false);
                instance.botBarRT.gameObject.SetActive(false);
            }
            else
            {
                // Portrait orientation. Show the bars.
                float wPer = (float)Screen.width / (float)Screen.height;  // width % of screen that's world
                Debug.Log("Screen.width: " + Screen.width);
                Debug.Log("sizeDelta.x: " + instance.GetComponent<RectTransform>().sizeDelta.x);
                Debug.Log("sizeDelta.y: " + instance.GetComponent<RectTransform>().sizeDelta.y);
                Debug.Log("wPer: " + wPer);
                Debug.Log("wPer in pixels: " + (wPer * Screen.height));
                // Each bar takes half of what the square leaves; e.g. 1080x1920 gives wPer 0.5625
                // and barHeight about 0.219.
                float barHeight = (1f - wPer) / 2f;
                Debug.Log("barHeight %: " + barHeight);
                instance.botBarRT.anchorMax = new Vector2(1f, barHeight);
                instance.topBarRT.anchorMin = new Vector2(0f, 1f - barHeight);

                RectTransform wmarkRT = instance.watermarkGO.GetComponent<RectTransform>();
                float wmarkHeight = barHeight / 3f;
                // Converts the height fraction to a width fraction so the watermark stays square;
                // sits at the right edge just above the bottom bar.
                float wmarkWidth = wmarkHeight * Screen.height / (float)Screen.width;
                wmarkRT.anchorMin = new Vector2(1f - wmarkWidth, barHeight);
                wmarkRT.anchorMax = new Vector2(1f, barHeight + wmarkHeight);
            }

            // Remember main cam position
            instance.origCamPos = Camera.main.transform.position;
            // Stored so HandleDoneButton can put the camera back after framing and tilting.
            instance.origCamRot = Camera.main.transform.rotation;

            // Camera rotate button label
            instance.rotateGO.GetComponentInChildren<TextMeshProUGUI>().text = Mathf.RoundToInt(Camera.main.transform.eulerAngles.x).ToString();

			// Set the flash to full clear
			instance.shutterFlash.color = new Color (1,1,1,0);
		}

        // Show 'empty' on empty tiles
        if (City.instance != null && City.instance.lots != null)
        {
            for (int i = 0; i < City.instance.lots.Length; i++)
            {
                if (City.instance.lots[i].IsEmpty())
                {
                    // Empty lot markers are hidden while photo mode is shown and restored when it
                    // closes.
                    City.instance.lots[i].gameObject.GetComponentInChildren<MeshRenderer>().enabled = !vis;
                }
            }
        }
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		// Update the shutter flash
		if (shutterFlash.gameObject.activeInHierarchy)
		{
			float alpha = shutterFlash.color.a;
			
			// Fades by 1/30 per frame, so a full flash takes about 30 frames.
			alpha -= 1f / 30f;

			if (alpha < 0) {
				shutterFlash.gameObject.SetActive (false);

				// Sharing waits until the flash has fully faded so the share sheet does not cover
				// it.
				if (pendingScreenshot != null)
				{
					NBShareManager.Share ("Bit City is beautiful!", pendingScreenshot);
					pendingScreenshot = null;
				}
			}

			shutterFlash.color = new Color (1,1,1,alpha);
		}

		// Check for back button
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			HandleDoneButton ();
		}

		// Show current tilt in rotate button label
		rotateGO.GetComponentInChildren<TextMeshProUGUI>(true).text = Mathf.RoundToInt(Camera.main.transform.eulerAngles.x).ToString();
	}

	public void HandleDoneButton ()
	{
		Debug.Log ("Done pressed!");
        City.instance.ToggleBokeh ();

		// Move cam back to original point
		Camera.main.transform.position = origCamPos;
		// Restores the camera state captured when photo mode opened.
		Camera.main.transform.rotation = origCamRot;
	}

	public void HandleShutterButton ()
	{
		Debug.Log ("Shutter pressed!");

		// Hide UI elements to allow for full screenshot
        doneGO.SetActive(false);
        shutterGO.SetActive(false);
        shutterFlash.gameObject.SetActive(false);
		rotateGO.SetActive(false);
		watermarkGO.SetActive (true);

        // Cleared so an earlier unshared capture is not shared after this one.
        pendingScreenshot = null;

        TouchCamera.StartScreenshot (onScreenTaken, onScreenComplete, true);
	}


    public void HandleRotateButton()
    {
        // Get the world position of the screen center
        Vector3 screenCenter = TouchCamera.LookingAtXZ();

        Quaternion camRot = Camera.main.transform.rotation;
        Quaternion newRot;

        newRot = new Quaternion();

        // Each press lowers the tilt by 5 degrees; at 15 or below it wraps back to 45.
        if (camRot.eulerAngles.x <= 15)
        {

            newRot.eulerAngles = new Vector3(45,45,0);
        } else
        {
            newRot.eulerAngles = new Vector3(camRot.eulerAngles.x - 5, 45, 0);
        }

        Camera.main.transform.rotation = newRot;

		// Current tilt in rotate button label
		rotateGO.GetComponentInChildren<TextMeshProUGUI>().text = Mathf.RoundToInt(Camera.main.transform.eulerAngles.x).ToString();
        
        // Re-centres on the point that was in the middle before rotating, so the view does not
        // jump.
        TouchCamera.CenterOn (screenCenter);
    }

	// Called on main thread after screen shot taken
    private void onScreenTaken()
    {
        // Restore UI buttons
        doneGO.SetActive(true);
        shutterGO.SetActive(true);
		shutterFlash.gameObject.SetActive(true);
		watermarkGO.SetActive (false);
		rotateGO.SetActive(true);
    }

    // Called after screen shot complete
    private void onScreenComplete(Texture2D tex)
    {
		// Flash starts fully opaque here and Update fades it out.
		instance.shutterFlash.color = new Color (1,1,1,1);
		NBSoundManager.PlaySound ("shutter");

        Debug.Log("onScreenComplete: " + tex.width + "," + tex.height);

		// Save the image to pictures folder (debugging only)
		if (Application.isEditor) // For Desktop OSes use C:/Users/<name>/Pictures/<app name>/screenshot.png. 
		{
			byte [] pngData = tex.EncodeToPNG();
			string destinationPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyPictures);
			string fileName = System.DateTime.Now.ToShortDateString().Replace ('/', '-')+"_"+
				System.DateTime.Now.ToLongTimeString().Replace (':', '-');
			var screenPath = Path.Combine(destinationPath, "BitCity_"+fileName+".png");
			Debug.Log("screenPath: " + screenPath);
			FileStream file = File.Open(screenPath, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(file);
			writer.Write(pngData);
			file.Close();
		}
		else
		{
			// Queue up the screenshot - shared once the shutter flash has faded
			pendingScreenshot = tex;
		}
    }
}
