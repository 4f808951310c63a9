/*
 * Shows one tutorial or city-intro popup. Awake picks the entry of the static steps table at index
 * Player.tutStep, fills the title and description text, and swaps the character image when the
 * entry names a sprite. Start hides the HUD buttons while the popup is open. CloseTapped, called
 * directly or on Escape, restores the HUD, destroys the popup and moves the tutorial on. Closing
 * step 0 shows step 1 at once, closing any step at or past LastTutStep turns the tutorial off, and
 * steps 1 to 4 are left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialFocus : MonoBehaviour
{
    public TextMeshProUGUI tutTitleText;
    public TextMeshProUGUI tutDescText;
    /// <summary>
    /// Character image whose overrideSprite is replaced only when the current step has a "bit" key.
    /// </summary>
    public Image bitizen;
    /// <summary>
    /// Index of the "Tutorial Complete!" entry, counting 0 as Basics through 5 as Complete. Closing
    /// a popup whose step is 5 or higher, which includes every city intro at 6 to 21, sets tutStep
    /// to -1.
    /// </summary>
    public static int LastTutStep = 5;

    /// <summary>
    /// Shared table indexed by Player.tutStep. Each entry has "title" and "desc", and some have
    /// "bit", a sprite name under Resources/Sprites. Entries 0 to 5 are the tutorial and 6 to 21
    /// introduce cities 1 to 16. The text uses TextMeshPro rich-text tags such as &lt;b&gt; and \n
    /// line breaks.
    /// </summary>
    public static List<DSO> steps = new List<DSO> {
        new DSO {
            {"title","Bit City Basics"},
            {"desc","<b>Our job is to build cities around the world for our bitizens to live, work and play in!</b>\n\nLet's get to work!"}
        },
        new DSO {
            {"title","Buying Lots"},
            {"desc","This looks like a good location to start with. See those tan squares? <b>Those are empty lots</b>.\n\n<b>Tap an empty lot and pick any zone type</b> to start our city!"}
        },
        new DSO {
            {"title","Build Baby Build!"},
            {"desc","We now have a cute low level building!\n\n<b>Frequently tap the yellow Build button</b> to build higher level buildings which earn more money!"}
        },
        new DSO {
            {"title","City Upgrades"},
            {"desc","We can also upgrade our entire city to earn more money.\n\nTap on the <b>Blue City Hall Button</b> or the <b>City Hall Buiding</b> and invest in an upgrade!"}
        },
        new DSO {
            {"title","Unlock Cars"},
            {"desc","We could use some cars! Cars can earn coins passively and also spawn coin bonuses!\n\n<b>Tap the Parking Garage Building and buy a car!</b>"}
        },
        new DSO {
            {"title","Tutorial Complete!"},
            {"desc","Keep doing everything we covered and you'll complete City 1. Then you can move on to something a little more challenging!\n\nDon't forget to <b>keep tapping that Build button!</b>"}
        },
        new DSO {
            {"bit", "city1"},
            {"title","Welcome to Cactus Town!"},
            {"desc","I know it doesn't look like much, but this is a prime location for a tiny community of desert dwellers and cactus afficianados!\n\nWe need a population of 4,000 bitizens to thrive!\n\nGiddy up, daylight's burnin!"}
        },
        new DSO {
            {"bit", "city2"},
            {"title","Welcome to Peanut Park!"},
            {"desc","We've made space for a small community here to be home for new residents and businesses.\n\nOur plans call for a population of 10,000 bitizens!\n\nWe are all set to break ground!"}
        },
        new DSO {
            {"bit", "city3"},
            {"title","Welcome to Greenville!"},
            {"desc","This land has just become available to develop! It even includes some large lots!\n\nWe need 30,000 bitizens to reach our goal!\n\nLet's get to work!"}
        },
        new DSO {
            {"bit", "city4"},
            {"title","Welcome to Dusty Plains!"},
            {"desc","It might be hot, but this is the perfect place for a new city. It even has an airport!\n\nIf we can get 69,000 bitizens to move here, we will be in good shape.\n\nReady for takeoff!"}
        },
        new DSO {
            {"bit", "city5"},
            {"title","Welcome to Palm Island!"},
            {"desc","This island is right on a shipping route and a ripe spot for a new city!\n\nOnce 138,000 bitizens live here we will be self-sufficient!\n\nAnchors away!"}
        },
        new DSO {
            {"bit", "city6"},
            {"title","Welcome to Empire City!"},
            {"desc","It's practically a crime this place hasn't been developed yet! So huge!\n\nWe need 276,000 bitizens for it to reach it's potential!\n\nLet's get to work!"}
        },
        new DSO {
            {"bit", "city7"},
            {"title","Welcome to River Ridge!"},
            {"desc","We built a lot of bridges, but now it's ready to be filled with new residents!\n\nThe city should handle at least 544,000 bitizens - no problem!\n\nLet's get up and running!"}
        },
        new DSO {
            {"bit", "city8"},
            {"title","Welcome to Bit City!"},
            {"desc","Bit City will be the crown jewel of the entire region!\n\nThis city should be a melting pot of at least 1.11M bitizens! Wow!\n\nLet's kick it up a notch!"}
        },
        new DSO {
            {"bit", "city9"},
            {"title","Welcome to Moon Base Alpha!"},
            {"desc","Welcome to the first Bitizen Lunar Colony!\n\nBuilding on the Moon isn't cheap, but it is like living in a bounce house!\n\nWe need 4,000 colonists to be self-sustaining!"}
        },
        new DSO {
            {"bit", "city10"},
            {"title","Welcome to Outpost Eden!"},
            {"desc","We actually got some plants to grow here!\n\nNow we just need to grow this outpost...\n\nCan we attract 10,000 colonists here?"}
        },
        new DSO {
            {"bit", "city11"},
            {"title","Welcome to Angel Dome!"},
            {"desc","This little bubble of lunar soil almost feels like home!\n\nNow we just need some good folks to make it home! We need 32,000 earthlings to move up here!"}
        },
        new DSO {
            {"bit", "city12"},
            {"title","Welcome to Twin City!"},
            {"desc","We have branched out to a double-bubble at this site!\n\nWe've also invested in a satellite facility, exciting stuff!\n\nWe need 68,000 colonists to run it all, better get to work!"}
        },
        new DSO {
            {"bit", "city13"},
            {"title","Welcome to Boulder Basin!"},
            {"desc","It was a pain to move enough rocks to set up here!\n\nWe can't pass up this location though, it's just too good.\n\nWe can easily support 140,000 colonists!"}
        },
        new DSO {
            {"bit", "city14"},
            {"title","Welcome to Megadome!"},
            {"desc","We built the largest freestanding dome on the Moon yet!\n\nIt's so HUGE we were even able to fit in a totally natural looking lake!\n\nWe can easily fit 285,000 bitizens, no problem!"}
        },
        new DSO {
            {"bit", "city15"},
            {"title","Welcome to Tranquility Place!"},
            {"desc","Out here we have plenty of room for rovers to roam!\n\nWith all this infrastructure we can build something really big!\n\nA site this large could easily support a huge city of 548,000!"}
        },
        new DSO {
            {"bit", "city16"},
            {"title","Welcome to Apollo City!"},
            {"desc","This is it! This will be the largest city on the moon!\n\nOnce this city is fully established, the moon will be a permanent home for all bitizen-kind!\n\nWe need a whopping 1.11 Million bitizens!"}
        },
    };

    // Start is called before the first frame update
    void Start()
    {
        // Awake has already filled the text before this runs, so the popup is ready when the HUD
        // buttons hide.
        Hud.instance.HideButtons(true);
    }

    void Awake()
    {
        // Rejects -1, which CloseTapped uses for "tutorial finished", and any index past the
        // table, such as 22. Both fall through to the "Not Found" text.
        if (Player.tutStep >= 0 && Player.tutStep < steps.Count) {
            DSO step = steps[Player.tutStep];
            if (step != null) {
                tutTitleText.text = (string)step["title"];
                tutDescText.text = (string)step["desc"];
                // Tutorial entries 0 to 5 have no "bit", so the image keeps whatever sprite it
                // already shows.
                if (step.ContainsKey("bit")) {
                    // For example, "city3" becomes "Sprites/city3", loaded from a Resources
                    // folder.
                    string bitName = "Sprites/" + (string)step["bit"];
                    // Resources.Load returns null if no sprite has that path. A null
                    // overrideSprite makes the Image fall back to its normal sprite.
                    Sprite bitSprite = Resources.Load<Sprite>(bitName);
                    bitizen.overrideSprite = bitSprite;
                }
                // Skips the error text below once a valid step has been shown.
                return;
            }
        }
        tutTitleText.text = "Not Found";
        // Shows the bad index in the popup itself, for example "Tutorial step 22 doesn't exist!".
        tutDescText.text = "Ooops! Tutorial step " + Player.tutStep + " doesn't exist!";
    }

    // Update is called once per frame
    void Update()
    {
        // Escape, which is also the Android back key, closes the popup the same way as tapping
        // close.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            CloseTapped();
        }
    }

    public void CloseTapped()
    {
        Debug.Log("CloseTapped()");
        // Clears the HUD's record of the open menu so other menus can be shown afterwards.
        Hud.instance.showingMenu = null;
        Hud.instance.HideButtons(false);
        // Unity delays the actual destruction until the end of the frame, so the tutorial-step
        // logic below still runs.
        Destroy(this.gameObject);

        // bump the tutorial step
        if (Player.tutStep == 0) {
            // For example, tutStep goes from 0 to 1 and ShowCurrentTutStep opens the "Buying Lots"
            // popup straight after the welcome.
            Player.tutStep++;
            Hud.ShowCurrentTutStep();
        } else if (Player.tutStep >= LastTutStep) {
            // -1 marks the tutorial as finished. Awake's range check then treats that value as
            // "Not Found".
            Player.tutStep = -1;
            Hud.instance.HideButtons(false);
        }
    }
}
