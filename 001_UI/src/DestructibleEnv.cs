using LevelObjects;
using UnityEngine;

/// <summary>
/// A piece of scenery that the level's DestructibleEnvPoolObj shows only near the local player:
/// it joins the pool's grid when it starts and leaves it when destroyed.
/// </summary>
public class DestructibleEnv : MonoBehaviour
{
    private DestructibleEnvPoolObj m_pool;

    public int CellPosX { get; private set; }
    public int CellPosY { get; private set; }

    public void SetCellPos(int x, int y)
    {
        CellPosX = x;
        CellPosY = y;
    }

    void Start()
    {
        m_pool = FindObjectOfType<DestructibleEnvPoolObj>();
        if (m_pool != null)
            m_pool.Add(this);
    }

    void OnDestroy()
    {
        if (m_pool != null)
            m_pool.Remove(this);
    }
}
