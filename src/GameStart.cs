using UnityEngine;

/// <summary>
/// Brings the game up as its main scene and loader did: the scene objects first (the city's Awake
/// needs the camera, loading missions needs the HUD), then the save, the current city, the gift
/// receiver and the pending tutorial step.
/// </summary>
public static class GameStart
{
    static readonly string[] sceneFabs = { "Main Camera", "Sun", "EventSystem", "Hud Canvas", "Bokeh Canvas" };

    [RuntimeInitializeOnLoadMethod]
    static void Begin()
    {
        foreach (string fab in sceneFabs)
        {
            // Scene objects keep their scene names; City finds "Sun" by name.
            Object.Instantiate(Resources.Load("Prefabs/" + fab)).name = fab;
        }

        Player.Load();
        Object.Instantiate(Resources.Load("Prefabs/city" + Player.cityLvl));
        BCSyncItems.Init();

        if (Player.tutStep >= 0)
        {
            Hud.ShowCurrentTutStep();
        }
    }
}
