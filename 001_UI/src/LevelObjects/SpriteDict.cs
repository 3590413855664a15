using System;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// A sprite kept under a numeric id (the stocks' pictures).
    /// </summary>
    [Serializable]
    public class SpriteDict
    {
        public int id;
        public Sprite sprite;
    }
}
