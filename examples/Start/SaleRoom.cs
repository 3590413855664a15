// The engine's part for scene "SaleRoom": its canvas and the sale screen, with the top-up dialog
// that it opens when money is short.
using UI;
using UnityEngine;

public static class SaleRoom
{
    public static void Place()
    {
        EngineLoop.Place<Canvas>();
        var screen = EngineLoop.Prefab<SaleRoomScreen>();
        screen.m_buyMoneyDlgPref = EngineLoop.Prefab<BuyCoinsDlg>().transform;
        EngineLoop.Activate(screen);
    }
}
