/*
 * Keeps one icon per minimap element, made from a prefab chosen by the element's tile type and
 * parented under the element's layer. Each icon is positioned from its element's world position on
 * the map grid. The dictionary maps each element to its icon, so disable and re-enable only toggle
 * the icon, while destroy removes both the icon and the entry. SetTeam changes the orientation and
 * repositions every icon.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MiniMap
{
    public class TileInfo
    {
        public RectTransform m_element;
    }

    public class View : MonoBehaviour
    {
        Dictionary<SimpleElement, TileInfo> m_arTiles = new Dictionary<SimpleElement, TileInfo>();

        public RectTransform[] m_arPrefabs;
        public RectTransform[] m_layers;
        public int m_iCellSize = 10;
        public CanvasScaler m_scaler;

        private int m_iTeam;

        public void OnEnableTile(SimpleElement tile)
        {
            TileInfo tileInfo;
            if (!m_arTiles.TryGetValue(tile, out tileInfo))
            {
                TileInfo info = new TileInfo();
                m_arTiles.Add(tile, info);
                // The tile type's integer value indexes the prefab array, so the prefab order must
                // match ETileType.
                info.m_element = Instantiate(m_arPrefabs[(int)tile.m_eType]);
                info.m_element.SetParent(m_layers[tile.m_iLayerId], false);
                info.m_element.transform.localScale = Vector3.one;
                if (info.m_element.GetComponent<Image>() != null)
                {
                    // Multiplies the prefab's colour by the element's colour; for example, white
                    // times red gives red.
                    info.m_element.GetComponent<Image>().color = info.m_element.GetComponent<Image>().color * tile.m_color;
                }
                SetPos(tile, info);
            }
            else if (tileInfo.m_element != null)
            {
                // A re-enabled element only re-shows its existing icon; its position is recomputed
                // only by UpdatePos or RebuildMap.
                tileInfo.m_element.gameObject.SetActive(true);
            }
        }

        public void OnDisableTile(SimpleElement tile)
        {
            TileInfo tileInfo;
            if (m_arTiles.TryGetValue(tile, out tileInfo))
            {
                if (tileInfo.m_element != null)
                {
                    tileInfo.m_element.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The element's entry goes with its icon, so later rebuilds never place a destroyed one.
        /// </summary>
        public void OnDestroyTile(SimpleElement tile)
        {
            TileInfo tileInfo;
            if (m_arTiles.TryGetValue(tile, out tileInfo))
            {
                if (tileInfo.m_element != null)
                {
                    EntryPoint.AppEntry.DestroyGameObject(tileInfo.m_element.gameObject);
                }
                m_arTiles.Remove(tile);
            }
        }

        public void SetTeam(int iTeam)
        {
            m_iTeam = iTeam;
            RebuildMap();
        }

        public void RebuildMap()
        {
            foreach (var tile in m_arTiles)
            {
                SetPos(tile.Key, tile.Value);
            }
        }

        public void UpdatePos(SimpleElement tile)
        {
            TileInfo tileInfo;
            if (m_arTiles.TryGetValue(tile, out tileInfo))
            {
                SetPos(tile, tileInfo);
            }
        }

        private void SetPos(SimpleElement tile, TileInfo tileInfo)
        {
            // World x and z are divided by the map cell size and truncated to a cell index; x = 25
            // with a cell size of 10 gives column 2.
            int x = (int)(tile.transform.position.x / Core.Game.Instance.Rules.Map.cellSize);
            int y = (int)(tile.transform.position.z / Core.Game.Instance.Rules.Map.cellSize);
            // For team 1 both axes are mirrored; with width 20, x = 2 becomes 17.
            if (m_iTeam == 1)
            {
                y = Game.Instance.Rules.Map.height - y - 1;
                x = Game.Instance.Rules.Map.width - x - 1;
            }
            // Map z becomes the icon's rightward offset and map x its downward offset, m_iCellSize
            // units per cell; cell x = 2, y = 5 at size 10 lands at (50, -20).
            tileInfo.m_element.localPosition = new Vector3(y * m_iCellSize, -x * m_iCellSize, 0);
        }
    }
}
