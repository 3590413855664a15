// The engine's part for scene "Lobby": the matchmaking screen on its canvas, which asks for the
// battle and loads the level that the server names, and the hint shown while it waits (a text and
// its background, one of each for every hint).
using UnityEngine;

public static class Lobby
{
    public static void Place()
    {
        var canvas = EngineLoop.Place<Canvas>();
        var lobby = EngineLoop.Place<UI.Lobby>();
        lobby.transform.SetParent(canvas.transform, false);
        var hints = EngineLoop.Prefab<UI.LobbyHintController>();
        hints.m_hintKeys = new[] { "LOBBY.HINT_1", "LOBBY.HINT_2", "LOBBY.HINT_3" };
        hints.m_backgroundImages = Program.Sprites(hints.m_hintKeys.Length);
        hints.transform.SetParent(canvas.transform, false);
        EngineLoop.Activate(hints);
    }
}
