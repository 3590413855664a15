using UnityEngine;

namespace Rules
{
    /// <summary>
    /// The level's map: its name and its size in cells of cellSize world units, which the
    /// minimap uses to place its icons.
    /// </summary>
    public class Map : MonoBehaviour
    {
        public string m_name;
        public int width;
        public int height;
        public float cellSize = 10.0f;
    }
}
