/*
 * Shows one group member slot in one of three states: free, taken but not ready, or taken and
 * ready. The member's name is visible only when the slot is taken.
 */
namespace UI.Group
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class GroupSlot : MonoBehaviour
    {
        /// <summary>
        /// Holds the account id from the last SetFull; SetFree leaves it unchanged.
        /// </summary>
        public int AccountId { get; set; }

        public Transform m_stateFree;
        public Transform m_stateNoReady;
        public Transform m_stateReady;

        public Text m_name;

        public void SetFull(string name, int id, bool ready)
        {
            AccountId = id;
            m_stateFree.gameObject.SetActive(false);
            // After this branch exactly one of the ready and not-ready markers is active.
            if (ready == true)
            {
                m_stateNoReady.gameObject.SetActive(false);
                m_stateReady.gameObject.SetActive(true);
            }
            else
            {
                m_stateNoReady.gameObject.SetActive(true);
                m_stateReady.gameObject.SetActive(false);
            }

            m_name.gameObject.SetActive(true);
            m_name.text = name;
        }

        public void SetFree()
        {
            m_stateFree.gameObject.SetActive(true);
            m_stateNoReady.gameObject.SetActive(false);
            m_stateReady.gameObject.SetActive(false);

            m_name.gameObject.SetActive(false);
        }
    }
}
