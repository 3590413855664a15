/*
 * Fills the dialog shown for a completed vehicle collection: a comma-separated list of positive
 * stat bonuses, a description chosen by collection type, and a button that closes the window.
 */
using System.Text;
using UI.Hangar.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Collections
{
    public class CollectionDoneInfo : MonoBehaviour
    {
        public Text m_bonus;

        public Text m_bonusDescription;

        public Button m_setupButton;

        public void SetView(StaticData.vehicle_collections collection, ModalWindow window)
        {
            StringBuilder builder = new StringBuilder();
            AddUpgradeInfo(builder, LocalizedText.GetText("UPGRADE_NAME_eARMOR"), collection.bonus_armor.Value);
            AddUpgradeInfo(builder, LocalizedText.GetText("UPGRADE_NAME_eCANNON"), collection.bonus_damage.Value);
            AddUpgradeInfo(builder, LocalizedText.GetText("UPGRADE_NAME_eTOWER"), collection.bonus_attack_speed.Value);
            AddUpgradeInfo(builder, LocalizedText.GetText("UPGRADE_NAME_eENGINE"), collection.bonus_velocity.Value);

            m_bonus.text = builder.ToString();
            // The description key is the prefix plus the type value, so each collection type needs
            // its own localization entry.
            m_bonusDescription.text = LocalizedText.GetText("COLLECTIONS.BONUS.DESCRIPTION_" + collection.type.Value);

            m_setupButton.onClick.RemoveAllListeners();
            m_setupButton.onClick.AddListener(window.Close);
        }

        private void AddUpgradeInfo(StringBuilder builder, string bonusName, int bonusValue)
        {
            // Non-positive bonuses are skipped: with armor 5, damage 0 and attack speed 3 the text
            // reads "+5 <armor name>, +3 <tower name>".
            if (bonusValue <= 0)
            {
                return;
            }

            if (builder.Length > 0)
            {
                builder.Append(", ");
            }

            builder.Append(string.Format("+{0} {1}", bonusValue, bonusName));
        }
    }
}
