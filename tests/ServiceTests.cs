/*
 * Tests the main menu settings and links, ad consent for video offers, cloud registration and
 * device switching, cloud gifts, photo mode and touch camera control, all through Session
 * commands. Ready gives a player past the tutorial. Cloud builds paths in a "cloud" folder beside
 * the session's data folder, where the tests read what the game mailed or saved and file gifts for
 * it to collect. RegisterEmail walks through the email dialogs and returns the activation code
 * read back from the mailed file; the tests then type that code into the game or pass it through a
 * register link.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    // A player past the tutorial, resumed from the save.
    static Session Ready(string dir = null)
    {
        var s = new Session(dir);
        Player.tutStep = -1;
        s.Restart();
        return s;
    }

    /// <summary>
    /// NewDir puts each data folder inside its own temp folder, so the cloud folder sits beside it;
    /// sessions whose folders share a parent, as in the device-switch test, share one cloud.
    /// </summary>
    static string Cloud(Session s, params string[] p) => Path.Combine(Path.GetDirectoryName(s.Dir), "cloud", Path.Combine(p));

    // Menu > Cloud Save > email button > "I am 16+" > the address; returns the code from the mail the cloud sent.
    static string RegisterEmail(Session s, string email)
    {
        string o = s.Do("click menuButton", "click cloudButton", "click pEmailBtn", "click RightButton", "wait 0.3", "type " + email, "wait 0.3", "show");
        Assert.Contains("An activation email has been sent!", o);
        s.Do("click RightButton", "wait 0.3");
        // Captures the word characters after "code: " in the mail; when nothing matches, the
        // result is an empty string.
        return Regex.Match(File.ReadAllText(Cloud(s, "mail", email + ".txt")), "code: (\\w+)").Groups[1].Value;
    }

    [Fact]
    public void MainMenuTogglesPersistAndItsButtonsOpenTheirScreens()
    {
        using (var s = Ready())
        {
            // Each click turns one setting off, and the checks after the restart show that the
            // changes were stored.
            s.Do("click menuButton", "click musicButton", "click sfxButton", "click noteButton", "click immersiveButton", "click shadowsButton");
            // Turning video offers on asks the 16-or-older question, and RightButton agrees, so
            // the option reads as on after the restart.
            Assert.Contains("16 or older", s.Do("click videoButton", "show"));
            s.Do("click RightButton", "wait 0.3");
            Assert.Contains(" Thanks", s.Do("click thanksButton", "show"));
            Assert.Contains("Achievements", s.Do("click RightButton", "wait 0.3", "click socialButton", "show"));
            // The remaining buttons open links, which are then found in the log.
            s.Do("click RightButton", "wait 0.3", "click privacyButton", "click gamesButton", "click unityPrivacyButton", "click resButton", "wait 0.3");
            Assert.DoesNotContain("Exception", s.Log);
            Assert.Contains("open url: https://dataprivacy.example/", s.Log);
            Assert.Contains("open url: http://www.studio.example/privacy.html", s.Log);
            Assert.Contains("open url: http://www.studio.example/moregames.php?platform=Android", s.Log);
            Assert.Contains("Shop Closed", s.Do("click shopButton", "show"));
            Assert.Contains("== Building Shop ==", s.Do("click RightButton", "wait 1", "click menuButton", "click buildingsButton", "show"));
            s.Restart();
            string o = s.Do("click menuButton", "show");
            foreach (string t in new[] { "Music", "SFX", "Reminders", "Immersive", "Shadows" }) Assert.Contains("[ ] " + t, o);
            Assert.Contains("[x] Video Offers", o);
            // With shadows off the sun casts none, and with immersive off the screen is windowed.
            Assert.Equal(LightShadows.None, GameObject.Find("Sun").GetComponent<Light>().shadows);
            Assert.False(Screen.fullScreen);
            Assert.Contains("== CloudMenu ==", s.Do("click cloudButton", "show"));
            Screen.SetResolution(1080, 1920, true); // back to the phone's screen for the next test
        }
    }

    [Fact]
    public void VideoOffersNeedConsentOnlyToTurnOn()
    {
        using (var s = Ready())
        {
            // Refusing consent with LeftButton leaves video offers off and none offered.
            string o = s.Do("click menuButton", "click videoButton", "click LeftButton", "wait 0.3", "show");
            Assert.Contains("[ ] Video Offers", o);
            Assert.False(NBAdManager.adsOffered);
            // With consent given the option turns on, and a second click turns it off again
            // without any dialog.
            s.Do("click videoButton", "click RightButton", "wait 0.3");
            o = s.Do("click videoButton", "show");
            Assert.DoesNotContain("== Dialog ==", o);
            Assert.Contains("[ ] Video Offers", o);
        }
    }

    [Fact]
    public void CloudRegistersSwitchesDevicesAndSyncsTheBetterSave()
    {
        // Both data folders share a parent and so share one cloud, acting as two devices.
        string parent = Path.GetDirectoryName(Session.NewDir()), a = Path.Combine(parent, "a"), b = Path.Combine(parent, "b");
        string id;
        using (var s = Ready(a))
        {
            // Coins set before registering identify device A's save later.
            Player.coins = 5555;
            string code = RegisterEmail(s, "me@example.com");
            Assert.Contains("Registration Complete.", s.Do("click pEmailBtn", "type " + code, "wait 0.3", "show"));
            id = Player.playerID;
            Assert.Contains("[pEmailBtn] me@example.com", s.Do("click RightButton", "wait 0.3", "show"));
        }
        using (var s = Ready(b))
        {
            Assert.NotEqual(id, Player.playerID);
            // The same email on device B yields a code tied to A's ID; confirming it activates B
            // with A's ID and A's save.
            string code = RegisterEmail(s, "me@example.com");
            Assert.Contains("used to activate a previous device", s.Do("click pEmailBtn", "type " + code, "wait 0.3", "show"));
            string o = s.Do("click RightButton", "wait 0.3", "show");
            Assert.Contains("Activation Complete.", o);
            Assert.Contains("[pCodeBtn] " + id, o);
            Assert.Contains("coins 5,555", o);
            // More coins and taps make B's save the better one, and pausing uploads it to the
            // cloud under the shared ID.
            Player.coins = 9999;
            Player.taps += 5;
            s.Do("pause");
            Assert.Contains("\"pCoins\":9999.0", File.ReadAllText(Cloud(s, "saves", id + ".json")));
        }
        // A plain Session resumes device A from its own save, without Ready's setup.
        using (var s = new Session(a))
        {
            // Device A, back from the background, finds the better save; its own is not pushed over it.
            string o = s.Do("show", "pause", "resume", "wait 0.2", "show");
            Assert.Contains("coins 5,555", o);
            Assert.Contains("A saved game with more progress", o);
            Assert.Contains("coins 9,999", s.Do("click RightButton", "wait 0.5", "show"));
        }
    }

    [Fact]
    public void RegisterLinkAtStartWorksOnceAndBadInputIsRefused()
    {
        using (var s = Ready())
        {
            // Refusing the age question ends the flow, so the typed address raises no dialog.
            string o = s.Do("click menuButton", "click cloudButton", "click pEmailBtn", "click LeftButton", "wait 0.3", "type x@y.com", "wait 0.3", "show");
            Assert.DoesNotContain("== Dialog ==", o);
            Assert.Contains("There was an error sending your email", s.Do("click pEmailBtn", "click RightButton", "wait 0.3", "type not-an-email@", "wait 0.3", "show"));
            Assert.Contains("Activation error.", s.Do("click RightButton", "wait 0.3", "click pEmailBtn", "type ZZZZZZ", "wait 0.3", "show"));
            s.Do("click RightButton", "wait 0.3", "click closeButton", "wait 1", "click closeButton", "wait 1");
            // The code is mailed but not yet used, so the player is not registered.
            string code = RegisterEmail(s, "link@example.com");
            Assert.False(Player.playerRegistered);
            for (int i = 0; i < 2; i++)
            {
                // The register link is stored as if the game had been opened by it, and each
                // restart consumes it and deletes the key. The first use registers, and the second
                // fails because the code is spent.
                PlayerPrefs.SetString("URLScheme_url", URLScheme.URLPrefix + "://register/" + code);
                s.Restart();
                o = s.Do("wait 0.2", "show");
                Assert.Contains(i == 0 ? "Registration Complete." : "Activation error.", o);
                Assert.False(PlayerPrefs.HasKey("URLScheme_url"));
            }
            Assert.True(Player.playerRegistered);
            Assert.Equal("link@example.com", Player.playerEmail);
        }
    }

    [Fact]
    public void GiftsFiledForThePlayerArriveOnResumeAndAreCredited()
    {
        using (var s = Ready())
        {
            double coins = Player.coins;
            // Each line names a gift by its letter, as the dialogs below show: keys, bux, a coin
            // and Infinite Double Time. The line starting with 2 gives nothing.
            File.WriteAllLines(Cloud(s, "gifts", Player.playerID + ".txt"), new[] { "1:k:5", "1:b:20", "2:k:9", "1:c:1", "1:d:1" });
            string o = s.Do("pause", "resume", "wait 0.1", "show");
            Assert.Contains("sent you 5 Keys", o);
            // Each gift shows its own dialog in file order, and the keys are credited only when
            // their dialog is dismissed.
            Assert.Equal(0, Player.keys);
            Assert.Contains("sent you 20 Bux", s.Do("click RightButton", "wait 0.3", "show"));
            Assert.Equal(5, Player.keys);
            Assert.Contains("sent you 1 Coin", s.Do("click RightButton", "wait 0.3", "show"));
            Assert.Contains("sent you Infinite Double Time", s.Do("click RightButton", "wait 0.3", "show"));
            s.Do("click RightButton", "wait 0.3");
            Assert.Equal(20, Player.bux);
            // Coins are compared as at least, since the city keeps earning meanwhile.
            Assert.True(Player.coins >= coins + 1);
            Assert.True(Player.infinite);
            // Taken once: the next resume brings nothing, and the sender-2 line was ignored.
            Assert.DoesNotContain("== Dialog ==", s.Do("pause", "resume", "wait 0.1", "show"));
            Assert.Equal(5, Player.keys);
        }
    }

    [Fact]
    public void PhotoModeRotatesSharesAScreenshotAndReturns()
    {
        using (var s = Ready())
        {
            Transform cam = Camera.main.transform;
            Vector3 pos = cam.position;
            string o = s.Do("click bokehButton", "show");
            // Photo mode hides the HUD and shows the rotation, which two clicks move from 15 to
            // 40.
            Assert.Contains("[rotateButton] 15", o);
            Assert.DoesNotContain("Hud Canvas", o);
            Assert.Contains("[rotateButton] 40", s.Do("click rotateButton", "click rotateButton", "show"));
            // The shutter shares a PNG into the session's shared folder with a text file beside
            // it; the wait lets that finish.
            s.Do("click shutterButton", "wait 1.5");
            string[] shared = Directory.GetFiles(Path.Combine(s.Dir, "shared"), "*.png");
            Assert.Single(shared);
            Assert.EndsWith(" is beautiful!", File.ReadAllText(Path.ChangeExtension(shared[0], ".txt")));
            Assert.Contains("[shutterButton] Take Photo", s.Do("show"));
            // Done returns to the HUD, with the camera back at a 30-degree pitch and in its old
            // position.
            o = s.Do("click doneButton", "wait 0.5", "show");
            Assert.Contains("[menuButton] Menu", o);
            Assert.Equal(30, Mathf.RoundToInt(cam.eulerAngles.x));
            Assert.True(Vector3.Distance(pos, cam.position) < 0.01f);
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void CameraPansAndZoomsWithinBoundsAndDropsShadowsFarOut()
    {
        using (var s = Ready())
        {
            Light sun = GameObject.Find("Sun").GetComponent<Light>();
            Vector3 start = TouchCamera.LookingAtXZ();
            // An upward vertical drag pans the camera by more than 10 units.
            s.Do("drag 540 900 540 700");
            Assert.True(Vector3.Distance(start, TouchCamera.LookingAtXZ()) > 10);
            // Six long sideways drags push the view against the scroll bounds; it must stay within
            // 0.1 of them and reach at least one edge.
            for (int i = 0; i < 6; i++) s.Do("drag 900 960 100 960");
            Vector3 c = TouchCamera.LookingAtXZ();
            Vector3 min = City.instance.minScroll, max = City.instance.maxScroll;
            Assert.InRange(c.x, min.x - 0.1f, max.x + 0.1f);
            Assert.InRange(c.z, min.z - 0.1f, max.z + 0.1f);
            Assert.True(c.x > max.x - 0.1f || c.z < min.z + 0.1f || c.x < min.x + 0.1f || c.z > max.z + 0.1f);
            // Pinching to 0.2 zooms out past size 500, which turns shadows off, while the size
            // stays at most 600.
            s.Do("pinch 0.2");
            Assert.True(Camera.main.orthographicSize > 500);
            Assert.True(Camera.main.orthographicSize <= 600);
            Assert.Equal(LightShadows.None, sun.shadows);
            // Zooming back in under 500 brings hard shadows back.
            s.Do("pinch 3");
            Assert.True(Camera.main.orthographicSize < 500);
            Assert.Equal(LightShadows.Hard, sun.shadows);
        }
    }

    [Fact]
    public void CameraStaysWhileAMenuIsOpenAndShadowsSwitchedOffStayOff()
    {
        using (var s = Ready())
        {
            Light sun = GameObject.Find("Sun").GetComponent<Light>();
            Vector3 start = TouchCamera.LookingAtXZ();
            float size = Camera.main.orthographicSize;
            // With a menu open, drags and pinches move nothing.
            s.Do("click menuButton", "drag 540 900 540 300", "pinch 0.5");
            Assert.True(Vector3.Distance(start, TouchCamera.LookingAtXZ()) < 0.01f);
            Assert.Equal(size, Camera.main.orthographicSize);
            RenderTexture frozen = Camera.main.GetComponentInChildren<ChildCamera>().freezeTex;
            // Assert.True uses the Unity object's bool conversion, which is true while the frozen
            // frame texture exists.
            Assert.True(frozen);
            // Shadows switched off in the menu stay off, even after a zoom-in that would otherwise
            // restore them.
            s.Do("click shadowsButton", "click closeButton", "wait 1", "pinch 0.2", "pinch 3");
            Assert.False(frozen); // the menu's frozen frame is released when it closes
            Assert.True(Camera.main.orthographicSize < 500);
            Assert.Equal(LightShadows.None, sun.shadows);
        }
    }
}
