/*
 * Runs the settings menu. Start sets each toggle label from the current state and fetches a
 * privacy URL in the background. Each toggle handler flips a flag held by a sound, ad or
 * notification manager, or saved in PlayerPrefs, and then refreshes its label. Navigation buttons
 * close this menu first and then open the requested Hud screen.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour 
{
    public TextMeshProUGUI musicLbl;
	public TextMeshProUGUI sfxLbl;
	public TextMeshProUGUI videoLbl;
	public TextMeshProUGUI noteLbl;
	public TextMeshProUGUI immersiveLbl;
	public TextMeshProUGUI shadowLbl;
	public TextMeshProUGUI verLbl;

	public Button socialButton;

	public Image gpgsImage;

	public static string unityURL;

	private void Awake() {
		Debug.Log("Swapping icon: "+gpgsImage.sprite);
		// The social button takes the sprite from gpgsImage, and its label is set to "Quests".
		socialButton.image.overrideSprite = gpgsImage.sprite;
        socialButton.GetComponentInChildren<TextMeshProUGUI>().text = "Quests";

		// Activates the immersive toggle's parent object, so that row is visible.
		immersiveLbl.gameObject.transform.parent.gameObject.SetActive(true);
		
		verLbl.text = "ver. " + AppUtil.VersionString();
	}

	void Start ()
	{
		RefreshSFXLbl ();
		RefreshMusicLbl ();
		RefreshNotesLbl ();
		RefreshVideoLbl();
		RefreshImmersiveLbl();
		RefreshShadowsLbl();

        // The URL arrives through a callback and is kept in a static field. HandleUnityPolicy
        // opens nothing until it has arrived.
        DataPrivacy.FetchPrivacyUrl(obj => {
            unityURL = obj;
        });
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseTapped ();
		}
	}

	public void HandleThanksBtn()
	{
		NavController.ShowDialog("VelreBex Thanks", "Alex Mora, Jamie Holt, Chris Lane, Robin Vale, Taylor Quinn, Morgan Reed, Casey Fenn, Jordan Pike, Riley Stone, Drew Marsh, the Something Awful Forums and all testers!<size=-6>\n\nAdditional art by Avery Brooks\nIcons made by Freepik from www.flaticon.com", "", "Continue", null);
	}

	public void HandleNBPolicy()
	{
		Debug.Log("MainMenu.HandleNBPolicy()");
		Application.OpenURL ("http://www.studio.example/privacy.html");
	}

	public void HandleUnityPolicy()
	{
		Debug.Log("MainMenu.HandleUnityPolicy()");
		if (!string.IsNullOrEmpty(unityURL))
			Application.OpenURL(unityURL);
	}

	public void HandleResBtn()
	{
		Debug.Log("RESOLUTION");

    	// Toggling the main camera off and on right after the resolution change refreshes its
    	// rendering. Its object is held first, since Camera.main finds only active cameras.
    	Screen.SetResolution(720, 1280, true, 30);
        GameObject cam = Camera.main.gameObject;
        cam.SetActive(false);
        cam.SetActive(true);
	}

	public void HandleShadowsBtn() {
		// A missing key counts as shadows enabled. The toggled value is saved as 1 or 0 and copied
		// to City.shadowsDisabled, so the change takes effect at once.
		bool shadow = false;
		if (PlayerPrefs.HasKey("shadowsDisabled")) {
			shadow = PlayerPrefs.GetInt("shadowsDisabled") == 1;
		}
		shadow = !shadow;
		PlayerPrefs.SetInt("shadowsDisabled", shadow?1:0);
		RefreshShadowsLbl();
		City.shadowsDisabled = shadow;
	}

	public void HandleVideoBtn()
	{
		// Turning video offers back on needs agreement through a dialog. Turning them off happens
		// at once, without asking.
		if(NBAdManager.adsDisabled){ //if it was disabled then... 
			NavController.ShowDialog("", City.AD_AGREEMENT, "No", "Yes", HandleVideoDlg);
		}else{ //if it was enabled, then turn it off.
			NBAdManager.adsDisabled = !NBAdManager.adsDisabled;
			RefreshVideoLbl();
		}
	}

	public void HandleVideoDlg(int btnIdx, DlgStub dlg)
	{
		// Index 1 is the "Yes" button. Accepting also marks that ads have been offered.
		if (btnIdx == 1)
		{
			NBAdManager.adsOffered = true;
			NBAdManager.adsDisabled = !NBAdManager.adsDisabled;
			RefreshVideoLbl();
		}
	}

	public void HandleNoteBtn()
	{
		NBNotificationManager.notesDisabled = !NBNotificationManager.notesDisabled;
		RefreshNotesLbl ();
	}

	public void HandleMusicBtn()
	{
		NBSoundManager.isMusicMuted = !NBSoundManager.isMusicMuted;
		RefreshMusicLbl ();
	}

	public void HandleSFXBtn()
	{
		NBSoundManager.isSFXMuted = !NBSoundManager.isSFXMuted;
		RefreshSFXLbl ();
	}

	public void HandleImmersiveBtn()
	{
		bool immersive = false;
		if (PlayerPrefs.HasKey("immersiveDisabled")) {
			immersive = PlayerPrefs.GetInt("immersiveDisabled") == 1;
		}
		immersive = !immersive;
		PlayerPrefs.SetInt("immersiveDisabled", immersive?1:0);
		RefreshImmersiveLbl();
		// Full screen is on whenever immersive mode is not disabled.
		Screen.fullScreen = !immersive;
	}

	private void RefreshMusicLbl()
    {
        // Every label uses sprite 3 for off or muted and sprite 4 for on.
        musicLbl.text = " <sprite=" + (NBSoundManager.isMusicMuted ? "3" : "4") + ">Music";
	}

	private void RefreshSFXLbl()
    {
        sfxLbl.text = " <sprite=" + (NBSoundManager.isSFXMuted ? "3" : "4") + ">SFX";
	}

	private void RefreshVideoLbl()
    {
        videoLbl.text = " <sprite=" + (NBAdManager.adsDisabled ? "3" : "4") + ">Video Offers";
	}

	private void RefreshNotesLbl()
	{
		noteLbl.text = " <sprite=" + (NBNotificationManager.notesDisabled ? "3" : "4") + ">Reminders";
	}

	private void RefreshImmersiveLbl() {
		bool imm = false;
		if (PlayerPrefs.HasKey("immersiveDisabled")) {
			imm = PlayerPrefs.GetInt("immersiveDisabled") == 1;
		}
		immersiveLbl.text = " <sprite=" + (imm ? "3" : "4") + ">Immersive";
	}

	private void RefreshShadowsLbl()
    {
		bool shad = false;
		if (PlayerPrefs.HasKey("shadowsDisabled"))
        {
			shad = PlayerPrefs.GetInt("shadowsDisabled") == 1;
		}

        shadowLbl.text = " <sprite=" + (shad ? "3" : "4") + ">Shadows";
	}

	public void BuildingsTapped()
    {
		CloseTapped ();
		Hud.ShowBuildingShop (true);
	}   

	public void CloudTapped()
    {
		// The cloud menu opens only once a sync player ID exists. Otherwise the tap does nothing.
		if(NBSync.playerID != null)
		{
			CloseTapped();
			Hud.ShowCloudMenu();
		}
	}

	public void GamesTapped()
    {
		Application.OpenURL ("http://www.studio.example/moregames.php?platform=" + Application.platform.ToString ());
	}

	public void ShopTapped()
	{
		CloseTapped ();
		Hud.ShowIAPShop ();
	}

	public void SocialTapped()
	{
		NBSocial.ShowNativeAchievementsUI();
	}

	public void CloseTapped()
	{
		Debug.Log ("CloseTapped()");

        // The Hud's menu reference is cleared and its buttons are shown again before this object
        // is destroyed. BuildingsTapped and ShopTapped call this method before opening their
        // screens.
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
		Destroy(gameObject);
	}

	public void AdvanceTapped()
	{
	}
}
