/*
 * Shows four vehicle stats (HP, speed, attack speed, damage) as filled bars and numbers and marks
 * how the current vehicle differs from a compared one. UpdateView scales each stat by a fixed
 * maximum: 2000 for hardness, 200 for damage and 100 for speed and attack speed. It then passes
 * each difference, with the compared vehicle's scaled value, to UpdateDiff. UpdateDiff picks which
 * overlay bar and which signed, colored text to show. CurrVehicle and DiffVehicle must both be set
 * before UpdateView is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TankRoleParamsView : MonoBehaviour
    {
        // HP stuff
        public Image m_rpHpFill;
        public Image m_rpHpFillAdd;
        public Image m_rpHpFillSub;
        public Text m_rpHpValue;
        public Text m_rpHpValueAdd;
        // Speed stuff
        public Image m_rpSpeedFill;
        public Image m_rpSpeedFillAdd;
        public Image m_rpSpeedFillSub;
        public Text m_rpSpeedValue;
        public Text m_rpSpeedValueAdd;
        // AttackSpeed stuff
        public Image m_rpAttackSpeedFill;
        public Image m_rpAttackSpeedFillAdd;
        public Image m_rpAttackSpeedFillSub;
        public Text m_rpAttackSpeedValue;
        public Text m_rpAttackSpeedValueAdd;
        // Damage stuff
        public Image m_rpDamageFill;
        public Image m_rpDamageFillAdd;
        public Image m_rpDamageFillSub;
        public Text m_rpDamageValue;
        public Text m_rpDamageValueAdd;

        // Expected data
        public StaticData.vehicle CurrVehicle { get; set; }
        public StaticData.vehicle DiffVehicle { get; set; }

        void Start()
        {

        }

        /// <summary>
        /// fNormVal is the compared vehicle's stat already divided by its maximum; iVal is current
        /// minus compared.
        /// </summary>
        void UpdateDiff(Image fillAdd, Image fillSub, Text addText, float fNormVal, int iVal)
        {
            // Current is higher: the sub overlay gets 1 - fNormVal and the text shows a green plus
            // sign. Example: hardness 1500 against 1000 gives iVal 500, a fill of 1 - 0.5 = 0.5
            // and "+500".
            if (iVal > 0)
            {
                fillAdd.gameObject.SetActive(false);
                fillSub.gameObject.SetActive(true);
                addText.gameObject.SetActive(true);

                fillSub.fillAmount = 1 - fNormVal;
                addText.text = '+' + iVal.ToString();
                addText.color = Color.green;
            }
            else
            if (iVal < 0)
            {
                fillAdd.gameObject.SetActive(true);
                fillSub.gameObject.SetActive(false);
                addText.gameObject.SetActive(true);

                fillAdd.fillAmount = fNormVal;
                addText.text = '-' + (-iVal).ToString();
                addText.color = Color.red;
            }
            else
            {
                fillAdd.gameObject.SetActive(false);
                fillSub.gameObject.SetActive(false);
                addText.gameObject.SetActive(false);
            }
        }

        public void UpdateView()
        {
            // HP
            m_rpHpFill.fillAmount = (float)(CurrVehicle.hardness.Value) / 2000f;
            m_rpHpValue.text = CurrVehicle.hardness.Value.ToString();

            // Damage
            m_rpDamageFill.fillAmount = (float)(CurrVehicle.damage.Value) / 200f;
            m_rpDamageValue.text = CurrVehicle.damage.Value.ToString();

            // Move speed
            m_rpSpeedFill.fillAmount = (float)(CurrVehicle.speed.Value) / 100f;
            m_rpSpeedValue.text = CurrVehicle.speed.Value.ToString();

            // Attack speed
            m_rpAttackSpeedFill.fillAmount = (float)(CurrVehicle.attackspeed.Value) / 100f;
            m_rpAttackSpeedValue.text = CurrVehicle.attackspeed.Value.ToString();

            //
            // Updating diff
            //
            var hpDiff = CurrVehicle.hardness.Value - DiffVehicle.hardness.Value;
            var spDiff = CurrVehicle.speed.Value - DiffVehicle.speed.Value;
            var asDiff = CurrVehicle.attackspeed.Value - DiffVehicle.attackspeed.Value;
            var dmDiff = CurrVehicle.damage.Value - DiffVehicle.damage.Value;

            UpdateDiff(m_rpHpFillAdd, m_rpHpFillSub, m_rpHpValueAdd, (float)(DiffVehicle.hardness.Value) / 2000f, hpDiff);
            UpdateDiff(m_rpSpeedFillAdd, m_rpSpeedFillSub, m_rpSpeedValueAdd, (float)(DiffVehicle.speed.Value) / 100f, spDiff);
            UpdateDiff(m_rpAttackSpeedFillAdd, m_rpAttackSpeedFillSub, m_rpAttackSpeedValueAdd, (float)(DiffVehicle.attackspeed.Value) / 100f, asDiff);
            UpdateDiff(m_rpDamageFillAdd, m_rpDamageFillSub, m_rpDamageValueAdd, (float)(DiffVehicle.damage.Value) / 200f, dmDiff);
        }
    }
}
