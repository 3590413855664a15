using System;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// A prefab that the factory makes by name.
    /// </summary>
    [Serializable]
    public class ObjectInfo
    {
        public string m_strName;
        public Transform m_prefab;
    }
}
