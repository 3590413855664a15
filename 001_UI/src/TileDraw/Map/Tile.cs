/*
 * Plain serializable data for one map tile: a height, texture and entity indices, an entity
 * GameObject and a list of neighbouring tiles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TileDraw.Map
{
    [System.Serializable]
    public class Tile
    {
        public float Heights;
        public int TextureIndex;
        public GameObject Entity;
        public int EntityIndex;
        
        public List<Tile> Neighbours = new List<Tile>();
        
        public Tile(float height)
        {
            Heights = height;
            // Both indices start at -1, a value no list index takes.
            TextureIndex = -1;
            EntityIndex = -1;
        }
        
        public void SetNeighbour(Tile tile)
        {
        }
        
        public void RemoveLink(Tile tile)
        {
        }
    }
}
