namespace UI.MiniMap
{
    /// <summary>
    /// The icon of a minimap element: its value indexes the icon prefabs of the minimap View
    /// (View.m_arPrefabs). The levels set it; the code names no value.
    /// </summary>
    public enum ETileType
    {
    }
}
