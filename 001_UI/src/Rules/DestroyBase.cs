/*
 * Base-destruction rules: each frame two Destroyable flags are shown in two fill bars. For Team2
 * the blue bar shows m_blueFlag and the red bar m_redFlag; for any other team the two are swapped.
 * When the blue bar's fill drops, an attack sound plays and the bar blinks, at most once every
 * five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using LevelObjects;
using MMO.Client.Unity.World.Objects;
using UnityEngine;
using UnityEngine.UI;
using Rules;
using SharedTypes;

namespace Rules
{
    public class DestroyBase : GameRules
    {
        public Destroyable m_redFlag;
        public Destroyable m_blueFlag;
        public Image m_redFlagHpView;
        public Image m_blueFlagHpView;
        public AudioSource m_audioBaseAttaked;
        float m_fOldAttackTime;

        protected override void Init()
        {
        }

        /// <summary>
        /// Waits one frame, then blinks the blue bar pink and white, 0.3 s each, until 4 s have
        /// passed, and finally leaves it white.
        /// </summary>
        IEnumerator AnimateBaseHp()
        {
            yield return null;
            float fStartTime = Time.time;

            while (Time.time - fStartTime < 4)
            {
                m_blueFlagHpView.color = new Color(1.0f, 0.4f, 0.5f, 1.0f);
                yield return new WaitForSeconds(0.3f);
                m_blueFlagHpView.color = Color.white;
                yield return new WaitForSeconds(0.3f);
            }
            m_blueFlagHpView.color = Color.white;
        }

        protected override void OnUpdate()
        {
            bool bPlayAttackSound = false;
            if (Game.Instance.Rules.LocalPlayer != null)
            {
                if (Game.Instance.Rules.LocalPlayer.Item.Team == (int)ETeam.Team2)
                {
                    // The old fill is read before updating so a drop can be detected; for example,
                    // 0.8 falling to 0.75 triggers the alert.
                    float fOldHp = m_blueFlagHpView.fillAmount;

                    m_redFlagHpView.fillAmount = (float)m_redFlag.hp / m_redFlag.hpMax;
                    m_blueFlagHpView.fillAmount = (float)m_blueFlag.hp / m_blueFlag.hpMax;

                    if (m_blueFlagHpView.fillAmount < fOldHp)
                    {
                        bPlayAttackSound = true;
                    }
                }
                else
                {
                    float fOldHp = m_blueFlagHpView.fillAmount;

                    m_redFlagHpView.fillAmount = (float)m_blueFlag.hp / m_blueFlag.hpMax;
                    m_blueFlagHpView.fillAmount = (float)m_redFlag.hp / m_redFlag.hpMax;

                    if (m_blueFlagHpView.fillAmount < fOldHp)
                    {
                        bPlayAttackSound = true;
                    }
                }
            }

            if (bPlayAttackSound)
            {
                // m_fOldAttackTime starts at 0, so any drop after the first five seconds of play
                // can alert; drops within five seconds of the last alert stay silent.
                if (Time.time - m_fOldAttackTime > 5.0f)
                {
                    m_fOldAttackTime = Time.time;
                    m_audioBaseAttaked.Play();
                    StartCoroutine(AnimateBaseHp());
                }
            }
        }
    }
}
