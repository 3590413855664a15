/*
 * Fills a panel with a collection's four stat bonuses: each stat's row is shown only when its
 * bonus is positive, and its label gets a leading plus sign.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CollectionBonusInfoView : UIView<StaticData.vehicle_collections>
    {
        public Transform m_armorContainer;

        public Transform m_damageContainer;

        public Transform m_attackSpeedContainer;

        public Transform m_velocityContainer;

        public Text m_armorValue;

        public Text m_damageValue;

        public Text m_attackSpeedValue;

        public Text m_velocityValue;

        public override void SetData(StaticData.vehicle_collections data)
        {
            base.SetData(data);

            // A zero or negative bonus hides its row, but the text below is still written, so a
            // hidden label may read "+0" or, for -2, "+-2".
            m_armorContainer.gameObject.SetActive(data.bonus_armor.Value > 0);
            m_damageContainer.gameObject.SetActive(data.bonus_damage.Value > 0);
            m_attackSpeedContainer.gameObject.SetActive(data.bonus_attack_speed.Value > 0);
            m_velocityContainer.gameObject.SetActive(data.bonus_velocity.Value > 0);

            m_armorValue.text = "+" + data.bonus_armor.Value;
            m_damageValue.text = "+" + data.bonus_damage.Value;
            m_attackSpeedValue.text = "+" + data.bonus_attack_speed.Value;
            m_velocityValue.text = "+" + data.bonus_velocity.Value;
        }
    }
}
