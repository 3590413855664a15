/*
 * Copies the local player's hp fraction into a fill bar every frame. The bar starts full and keeps
 * its last value while there is no local player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LocalPlayerHpBar : MonoBehaviour
    {
        public Image m_progress;

        void Start()
        {
            m_progress.fillAmount = 1.0f;
        }

        void Update()
        {
            if (Core.Game.Instance.Rules.LocalPlayer != null)
            {
                m_progress.fillAmount = Core.Game.Instance.Rules.LocalPlayer.HpProgress;
            }
        }
    }
}
