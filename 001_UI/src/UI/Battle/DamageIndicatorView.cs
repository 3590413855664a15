/*
 * Shows a floating damage or heal number coloured by its sign, and replays the move animation each
 * time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Battle
{
    public class DamageIndicatorView : MonoBehaviour
    {
        public Text m_damageText;

        public Color m_healColor;
        public Color m_damageColor;

        Animator m_animator = null;
        // Use this for initialization
        void Awake()
        {

            m_animator = GetComponent<Animator>();
        }
        void OnEnable()
        {

            m_animator.SetTrigger("move");
        }
        public void ShowDamage(int damage)
        {

            m_damageText.color = (damage > 0) ? m_damageColor : m_healColor;

            // Damage 5 shows "-5" in the damage colour, -3 shows "+3", and zero shows "-0" in the
            // heal colour.
            m_damageText.text = string.Format("{0}{1}", (damage < 0)?"+":"-" , Mathf.Abs(damage));
        }
    }
}
