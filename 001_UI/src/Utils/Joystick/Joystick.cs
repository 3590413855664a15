/*
 * An on-screen stick built on a UI Button. A press records the pointer id and places the stick
 * knob. Each frame Update follows that pointer, the mouse for id -1 or the touch with the same
 * finger id, and clamps the knob to the radius m_fSize computed in Start. It then writes a Vector3
 * Value whose z marks the inner zone or threshold. The value is published to a static dictionary
 * under m_name, so other code reads input by name through GetValue without holding a reference.
 * JoystickPanel writes into the same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils.Joystick
{
    public class Joystick : Button
    {
        public Image  m_stick;
        public string m_name;
        public bool   m_bReturn;
        /// <summary>
        /// Threshold for the z flag: without m_bZBorder it is compared with pointer distance
        /// divided by m_fSize, and with m_bZBorder it is compared with the magnitude of Value.
        /// </summary>
        public float  m_ZThreshold;
        public bool   m_bZBorder;
        /// <summary>
        /// Button mode: the knob stays centred and the published value is (0, 0, pressed ? 1 : 0,
        /// -1).
        /// </summary>
        public bool   m_pushing;

        private int   m_iPointerId;
        private bool  m_bDown = false;
        private float m_fSize;
        private bool  m_bLookUpPointer;
        /// <summary>
        /// Shared by every Joystick and JoystickPanel in the process; two controls with the same
        /// name overwrite each other's value.
        /// </summary>
        private static Dictionary<string, Vector4> s_Values = new Dictionary<string, Vector4>();

        public bool IsUsing => m_bDown;

        /// <summary>
        /// Unknown names give Vector4.zero, so readers see neutral input before any control has
        /// registered its name.
        /// </summary>
        public static Vector4 GetValue(string name)
        {
            Vector4 value;
            if (s_Values.TryGetValue(name, out value))
            {
                return value;
            }
            else
            {
                return Vector4.zero;
            }
        }

        /// <summary>
        /// Adds the name on first use and overwrites it afterwards, so it never throws on a
        /// duplicate key.
        /// </summary>
        public static void SetValue(string name, Vector4 value)
        {
            if (s_Values.ContainsKey(name))
            {
                s_Values[name] = value;
            }
            else
            {
                s_Values.Add(name, value);
            }
        }

        public Vector3 Value { get; private set; }

        /// <summary>
        /// A press inside the inner zone leaves the knob where it is. For example, with m_fSize 100
        /// and m_ZThreshold 0.3, a press 20 pixels from centre gives 0.2. The world position is
        /// compared with the screen position directly, which matches on a Screen Space - Overlay
        /// canvas. In return mode a press outside the zone snaps the knob onto the rim.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            bool enough = false;
            if (!m_bZBorder)
            {
                if ((transform.position - (Vector3) eventData.position).magnitude / m_fSize < m_ZThreshold)
                {
                    enough = true;
                }
            }

            m_bDown = true;

            if (!enough)
            {
                if (!m_bReturn)
                {
                    m_stick.transform.position = eventData.position;
                }
                else
                {
                    m_stick.transform.position            =  eventData.position;
                    m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                }
            }

            m_iPointerId     = eventData.pointerId;
            m_bLookUpPointer = false;

            if (m_pushing)
            {
                targetGraphic.color = colors.pressedColor;
            }
        }

        /// <summary>
        /// Without return mode, dragging onto the stick counts as a press. The flag is set after
        /// OnPointerDown because OnPointerDown clears it.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (m_bReturn)
            {
                return;
            }

            OnPointerDown(eventData);
            m_bLookUpPointer = true;
        }

        /// <summary>
        /// Only button mode ends on exit; a normal stick keeps following its pointer outside its
        /// rectangle until release.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            if (m_iPointerId == eventData.pointerId && m_pushing)
            {
                OnEndInteract();
            }
        }

        /// <summary>
        /// Only the pointer that started the press can end it, so a second finger lifting elsewhere
        /// has no effect.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (m_iPointerId == eventData.pointerId)
            {
                OnEndInteract();
            }
        }

        /// <summary>
        /// The radius is half this rect's diagonal minus a quarter of the knob's diagonal. For
        /// example, a 200x200 base (about 282.8) and an 80x80 knob (about 113.1) give 141.4 - 28.3,
        /// about 113.1.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            RectTransform rt      = transform as RectTransform;
            RectTransform stickRt = m_stick.transform as RectTransform;
            m_fSize = rt.sizeDelta.magnitude * 0.5f - stickRt.sizeDelta.magnitude * 0.25f;

            if (!s_Values.ContainsKey(m_name))
            {
                s_Values.Add(m_name, Value);
            }
        }

        private void OnEndInteract()
        {
            m_bDown = false;
            if (m_bReturn)
            {
                m_stick.transform.localPosition = new Vector3(0f, 0f, 0f);
            }

            m_bLookUpPointer = false;

            if (m_pushing)
            {
                targetGraphic.color = colors.normalColor;
            }
        }

        /// <summary>
        /// Runs every frame and always ends by publishing, so readers see a fresh value even when
        /// the stick is idle.
        /// </summary>
        public void Update()
        {
            if (m_pushing)
            {
                m_stick.transform.localPosition = Vector3.zero;
                s_Values[m_name] = new Vector4(0, 0, m_bDown ? 1 : 0, -1);
                return;
            }

            if (m_bDown)
            {
                Vector3 ptPos = Vector3.zero;

                // In Unity's event system, pointer id -1 is the left mouse button; for touches the
                // position is taken from the touch with the matching finger id.
                if (m_iPointerId == -1)
                {
                    ptPos = Input.mousePosition;
                }
                else
                {
                    foreach (Touch t in Input.touches)
                    {
                        if (t.fingerId == m_iPointerId)
                        {
                            ptPos = t.position;
                        }
                    }
                }

                bool enough = false;
                if (!m_bZBorder)
                {
                    if ((transform.position - ptPos).magnitude / m_fSize < m_ZThreshold)
                    {
                        enough = true;
                    }
                }

                if (!enough)
                {
                    m_stick.transform.position = ptPos;
                    if (m_bReturn)
                    {
                        if (m_stick.transform.localPosition.magnitude > m_fSize)
                        {
                            m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                        }

                        // Return mode scales Value to 0 at the centre and 1 at the rim; a knob 50
                        // units out with radius 100 gives magnitude 0.5.
                        Value = m_stick.transform.localPosition.normalized
                                * (m_stick.transform.localPosition.magnitude / m_fSize);
                    }
                    else
                    {
                        // Without return mode the knob is pinned to the rim, and Value keeps the
                        // full radius as its length instead of being normalized.
                        m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                        Value                                  = m_stick.transform.localPosition.normalized * m_fSize;
                    }
                }

                // The z flag means deflection beyond the threshold in border mode and a press in
                // the inner zone otherwise.
                if (m_bZBorder)
                {
                    if (Value.magnitude > m_ZThreshold)
                    {
                        Value = new Vector3(Value.x, Value.y, 1);
                    }
                    else
                    {
                        Value = new Vector3(Value.x, Value.y, 0);
                    }
                }
                else
                {
                    if (enough)
                    {
                        Value = new Vector3(Value.x, Value.y, 1);
                    }
                    else
                    {
                        Value = new Vector3(Value.x, Value.y, 0);
                    }
                }
            }
            else
            {
                // On release, return mode clears the whole value; otherwise the last direction is
                // kept and only z drops to 0.
                if (m_bReturn)
                {
                    Value = Vector3.zero;
                }
                else
                {
                    Value = new Vector3(Value.x, Value.y, 0);
                }
            }

            s_Values[m_name] = Value;
        }
    }
}
