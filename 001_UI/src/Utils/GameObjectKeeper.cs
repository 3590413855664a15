/*
 * Finds a component on an object looked up by name, using two lists paired by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class GameObjectKeeper : MonoBehaviour
    {
        Dictionary<string, GameObject> m_objectNames;

        /// <summary>
        /// The map is built once, on first access, so later list edits are ignored; a repeated name
        /// makes Add throw, and fewer objects than names gives an index error.
        /// </summary>
        private Dictionary<string, GameObject> ObjectNames
        {
            get
            {
                if (m_objectNames == null)
                {
                    m_objectNames = new Dictionary<string, GameObject>();
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        m_objectNames.Add(m_names[i],m_objects[i]);
                    }
                }

                return m_objectNames;
            }
        }

        public List<GameObject> m_objects = new List<GameObject>();
        public List<string> m_names = new List<string>();

        public T GetObjectComponent<T>(string name)
        {
            GameObject go;

            if (ObjectNames.TryGetValue(name, out go))
            {
                return go.GetComponent<T>();
            }
            // An unknown name yields default(T) rather than throwing.
            return default(T);
        }
    }
}
