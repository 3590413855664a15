/*
 * Marks a scene object for the minimap and reports its lifecycle to the current rules' minimap
 * view. Enabling registers or re-shows its icon, disabling hides it, and destroying removes it.
 * Registration waits one frame, and with m_updatePos set a coroutine re-sends the position every
 * frame. Each report is skipped while the rules or the minimap is absent.
 */
using Core;
using System.Collections;
using UnityEngine;

namespace UI.MiniMap
{
    public class SimpleElement : MonoBehaviour
    {
        public ETileType m_eType;
        public Color m_color;
        /// <summary>
        /// Indexes the view's layer array, so it must stay below that array's length.
        /// </summary>
        [Range(0, 3)]
        public int m_iLayerId;
        public bool m_updatePos = false;

        void OnEnable()
        {
            StartCoroutine(OnEnableDelay());
            if (m_updatePos)
            {
                StartCoroutine(OnUpdateDelay());
            }
        }

        void OnDisable()
        {
            if (Core.Game.Instance.Rules != null && Core.Game.Instance.Rules.MiniMap != null)
                Core.Game.Instance.Rules.MiniMap.OnDisableTile(this);
            // Stopping coroutines ends the position loop; the next OnEnable starts it again.
            StopAllCoroutines();
        }

        void OnDestroy()
        {
            if (Core.Game.Instance.Rules != null && Core.Game.Instance.Rules.MiniMap != null)
                Core.Game.Instance.Rules.MiniMap.OnDestroyTile(this);
        }

        private IEnumerator OnEnableDelay()
        {
            // An element disabled within this frame never registers, because StopAllCoroutines
            // ends this coroutine first.
            yield return null;
            if (Core.Game.Instance.Rules != null && Core.Game.Instance.Rules.MiniMap != null)
                Core.Game.Instance.Rules.MiniMap.OnEnableTile(this);
        }

        private IEnumerator OnUpdateDelay()
        {
            yield return null;
            while (m_updatePos)
            {
                if (Core.Game.Instance.Rules != null && Core.Game.Instance.Rules.MiniMap != null)
                    Core.Game.Instance.Rules.MiniMap.UpdatePos(this);

                yield return null;
            }
        }
    }
}
