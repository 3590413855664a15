/*
 * Listens for XP changes and stores one deferred action in a static delegate. Start runs that
 * action once and clears it. The action opens the level-up dialog only when the old and new XP map
 * to different levels.
 */
using UnityEngine;
using System;
using MMO.Client;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;

namespace UI.Hangar {
  public class LevelUpViewController : MonoBehaviour {

    public LevelUpView m_viewPrefab;

    public static Func<bool> OnXpChanged;


    private void Start() {
      // Removing before adding keeps this instance's handler registered no more than once.
      Allevik.RcClient.Instance.Rc.OnXpChanges -= OnXpChangedHandler;
      Allevik.RcClient.Instance.Rc.OnXpChanges += OnXpChangedHandler;

      // A change captured before this Start ran is consumed exactly once here.
      if (OnXpChanged != null) {
        OnXpChanged();
        OnXpChanged = null;
      }
    }

    private void OnXpChangedHandler(int previousExp, int currentExp) {
      // While an action is pending, later changes are dropped and the first captured XP pair is
      // kept.
      if (OnXpChanged == null) {
        OnXpChanged = () => {
          TryToShowLevelupWindow(previousExp, currentExp);
          return true;
        };
      }
    }


    private void TryToShowLevelupWindow(int previousExp, int currentExp) {
      int prevLevel = Rc.Xp2Level(previousExp);
      int newLevel = Rc.Xp2Level(currentExp);

      // XP gained within a single level shows no dialog.
      if (prevLevel == newLevel) {
        return;
      }

      UIManager.Instance()
        .ShowDialog<LevelUpView>(m_viewPrefab, (view, window) => { view.Show(newLevel); });
    }
  }
}
