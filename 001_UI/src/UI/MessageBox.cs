/*
 * Every frame, shows the messages container only while at least one of its direct children is
 * active, so it hides itself when no message is active.
 */
using UnityEngine;

namespace UI
{
    public class MessageBox : MonoBehaviour
    {
        public Transform m_messages;

        void Start()
        {
        }

        void Update()
        {
            int iCount = 0;
            for (int i = 0; i < m_messages.childCount; i++)
            {
                // activeSelf ignores the parent's state, so hidden children are still counted
                // correctly and the container can reappear.
                if (m_messages.GetChild(i).gameObject.activeSelf)
                {
                    iCount++;
                }
            }

            m_messages.gameObject.SetActive(iCount > 0);
        }
    }
}
