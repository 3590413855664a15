/*
 * Holds the killer and target text fields of one kill-list row, which KillList fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class KillListElement : MonoBehaviour
    {
        public Text m_killer;
        public Text m_target;
    }
}
