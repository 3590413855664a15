/*
 * Switches a fixed set of objects on or off together and keeps their shared state in one flag.
 * Awake reads the flag from the objects, and each TurnOn or TurnOff call then overwrites it. The
 * callback variants pass each object's T component to the caller instead of calling SetActive.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    /// <summary>
    /// Класс работает с однотипными объектами, которые нужно быстро включать/выключать, а так же применять колбэк-и 
    /// </summary>
    public class ToggleContainer : MonoBehaviour
    {
        public GameObject[] m_objects;

        private bool m_active;

        public bool Active
        {
            get { return m_active; }
        }

        private void Awake()
        {
            m_active = true;
            foreach (var obj in m_objects)
            {
                // The flag starts true only if every object is active itself; an empty array
                // leaves it true.
                m_active &= obj.activeSelf;
            }
        }

        public void Toggle(bool active)
        {
            if (active)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }

        public void Toggle<T>(bool active, UnityAction<T> callback) where T : Component
        {
            if (active)
            {
                TurnOn(callback);
            }
            else
            {
                TurnOff(callback);
            }
        }

        public void TurnOn()
        {
            foreach (var obj in m_objects)
            {
                obj.SetActive(true);
            }
            m_active = true;
        }

        public void TurnOn<T>(UnityAction<T> callback) where T : Component
        {
            foreach (var obj in m_objects)
            {
                // GetComponent gives null for an object without a T, so the callback must accept
                // null; the flag becomes true whatever the callback does.
                callback(obj.GetComponent<T>());
            }
            m_active = true;
        }

        public void TurnOff()
        {
            foreach (var obj in m_objects)
            {
                obj.SetActive(false);
            }
            m_active = false;
        }

        public void TurnOff<T>(UnityAction<T> callback) where T : Component
        {
            foreach (var obj in m_objects)
            {
                callback(obj.GetComponent<T>());
            }
            m_active = false;
        }
    }
}
