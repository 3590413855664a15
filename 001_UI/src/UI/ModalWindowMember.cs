/*
 * Lets content inside a modal close it: Bind stores the window, and CloseWindow closes that window
 * or does nothing while unbound.
 */
using UnityEngine;

namespace UI
{
    public class ModalWindowMember : MonoBehaviour
    {
        private ModalWindow m_window;

        public void Bind(ModalWindow window)
        {
            m_window = window;
        }

        public void CloseWindow()
        {
            if (m_window == null)
            {
                return;
            }

            m_window.Close();
        }
    }
}
