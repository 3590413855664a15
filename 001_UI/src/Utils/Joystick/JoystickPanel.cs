/*
 * An input area tied to one Joystick, with two modes that SwitchEditMode toggles. In edit mode a
 * press moves the joystick to the pressed point and saves its local position in PlayerPrefs under
 * keys built from m_strName; Start restores that position. Outside edit mode with tap control, a
 * press is tracked, and Update writes the raw screen position of that pointer into the shared
 * joystick values under m_strName. z is 1 while held and w is -1 to mark screen coordinates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils.Joystick
{
    public class JoystickPanel : Button
    {
        public Joystick m_joystick;
        public string   m_strName;
        public bool     m_bTapControll;

        private bool    m_bEdit = false;
        private Vector2 m_value;
        private int     m_iPointerId;
        private bool    m_bDown = false;

        public void SwitchEditMode()
        {
            m_bEdit = !m_bEdit;
        }

        /// <summary>
        /// Outside edit mode only tap control reacts, and it only stores the press; the position is
        /// read each frame in Update.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!m_bEdit)
            {
                if (m_bTapControll)
                {
                    m_value          = eventData.position;
                    m_iPointerId = eventData.pointerId;
                    m_bDown          = true;
                }

                return;
            }

            // The joystick is not moved while it is being operated, so an active drag cannot
            // relocate it.
            if (!m_joystick.IsUsing)
            {
                m_joystick.transform.position = eventData.position;
                PlayerPrefs.SetFloat("Joystick1." + m_strName + ".x", m_joystick.transform.localPosition.x);
                PlayerPrefs.SetFloat("Joystick1." + m_strName + ".y", m_joystick.transform.localPosition.y);
                PlayerPrefs.Save();
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            m_bDown = false;
        }

        protected override void Start()
        {
            base.Start();
            Vector2 pos = new Vector2();

            // The current position is the fallback, so the first run with no saved keys keeps the
            // layout from the scene.
            pos.x                                = PlayerPrefs.GetFloat("Joystick1." + m_strName + ".x", m_joystick.transform.localPosition.x);
            pos.y                                = PlayerPrefs.GetFloat("Joystick1." + m_strName + ".y", m_joystick.transform.localPosition.y);
            m_joystick.transform.localPosition = pos;
        }

        public void Update()
        {
            if (!m_bTapControll)
            {
                return;
            }

            // Starting from the stored value means x and y keep the last touched point after
            // release; only z changes to 0.
            Vector4 value = Joystick.GetValue(m_strName);
            if (m_bDown)
            {
                if (m_iPointerId == -1)
                {
                    // Pointer id -1 is the mouse, so its screen position is used; otherwise the
                    // touch with the matching finger id supplies it.
                    value = Input.mousePosition;
                }
                else
                {
                    foreach (Touch touch in Input.touches)
                    {
                        if (touch.fingerId == m_iPointerId)
                        {
                            value = touch.position;
                        }
                    }
                }

                value.z = 1;
            }
            else
            {
                value.z = 0;
            }

            // w = -1 tells readers such as MobileController that x and y are screen coordinates
            // rather than stick deflection.
            value.w = -1;
            Joystick.SetValue(m_strName, value);
        }
    }
}
