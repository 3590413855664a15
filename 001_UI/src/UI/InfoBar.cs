/*
 * Shows the player's name, the current level's name and experience progress toward the next level.
 * Everything is computed once in Start from the levelup table.
 */
using Core;
using MMO.Client.Unity.Allevik;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class InfoBar : MonoBehaviour
    {
        public Text m_playerName;
        public Text m_levelName;
        public Text m_xpValue;
        public Image m_xpFill;

        void Start()
        {
            m_playerName.text = Core.Game.Instance.LocalizeString(Rc.Instance.UserName, false);
            UpdateXpView();
        }

        void UpdateXpView()
        {
            long currentLevelId = 1;
            // Starting from level 1, keeps the last level in enumeration order whose xp threshold
            // the player meets. This gives the highest level reached only if the table enumerates
            // in ascending threshold order.
            foreach (var levelupPair in StaticDb.Instance.levelup)
            {
                if (Rc.Instance.Xp >= levelupPair.Value.xp.Value)
                {
                    currentLevelId = levelupPair.Key;
                }
            }

            var currLevelXp = StaticDb.Instance.levelup[currentLevelId].xp.Value;
            var nexLevelXp = StaticDb.Instance.levelup[currentLevelId].xp.Value;
            // Uses the next level's threshold if one exists. At the top level both thresholds stay
            // equal, and the branch below then shows a full bar.
            if (StaticDb.Instance.levelup.TryGetValue(currentLevelId + 1, out var nextLevel))
            {
                nexLevelXp = nextLevel.xp.Value;
            }
            var shownXp = Rc.Instance.Xp;
            // Caps the shown xp at the next threshold. With thresholds 100 and 250 and 180 xp, the
            // text is "180 / 250" and the fill is (180-100)/150 ≈ 0.53.
            shownXp = shownXp >= nexLevelXp ? nexLevelXp : shownXp;
            m_xpValue.text = shownXp.ToString() + " / " + nexLevelXp.ToString();
            if (nexLevelXp > currLevelXp)
                m_xpFill.fillAmount = (float)(shownXp - currLevelXp) / (nexLevelXp - currLevelXp);
            else
                m_xpFill.fillAmount = 1.0f;
            m_levelName.text = StaticDb.Instance.levelup[currentLevelId].name.Value;
        }
    }
}
