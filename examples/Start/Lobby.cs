// The engine's part for scene "Lobby": the matchmaking screen on its canvas, which asks for the
// battle and loads the level that the server names.
using UnityEngine;

public static class Lobby
{
    public static void Place()
    {
        var canvas = EngineLoop.Place<Canvas>();
        var lobby = EngineLoop.Place<UI.Lobby>();
        lobby.transform.SetParent(canvas.transform, false);
    }
}
