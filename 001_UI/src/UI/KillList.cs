/*
 * Adds a short-lived row to this panel for each kill event from the game, showing the localized
 * killer and target names.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class KillList : MonoBehaviour
    {
        public KillListElement m_cellPref;

        void Start()
        {
            Core.Game.Instance.GameRules_OnKill += OnKill;
        }

        void OnDestroy()
        {
            // Unsubscribes on destroy so the game's kill event stops calling into a destroyed
            // panel.
            Core.Game.Instance.GameRules_OnKill -= OnKill;
        }

        void OnKill(string killer, string target)
        {
            KillListElement cell = Instantiate(m_cellPref);
            cell.transform.SetParent(transform, false);
            cell.m_killer.GetComponent<Text>().text = Core.Game.Instance.LocalizeString(killer, false);
            cell.m_target.GetComponent<Text>().text = Core.Game.Instance.LocalizeString(target, false);

            // Each row is handed to DestroyGameObject with a delay of 3 rather than kept, so rows
            // do not pile up.
            EntryPoint.AppEntry.DestroyGameObject(cell.gameObject, 3);
        }
    }
}
