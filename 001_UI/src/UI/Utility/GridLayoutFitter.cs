/*
 * Sizes the cells of a grid layout from its container's rect when the object is enabled. It either
 * divides the whole area so a set number of rows and columns fit exactly, or fits a set number of
 * cells across and scales the height to keep the current cell shape.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Utility
{
    public class GridLayoutFitter : MonoBehaviour
    {
        public RectTransform m_container;
        public GridLayoutGroup m_grid;
        public bool m_accurateHeight;
        public bool m_fitAllEntries;
        public int m_entriesInRow = 3;
        public int m_entriesInColumn = 3;

        private void OnEnable()
        {
            if (m_fitAllEntries)
            {
                FitAllEntries();
                return;
            }
            FitContent();
        }

        private void FitAllEntries()
        {
            float width = m_container.rect.width;
            float height = m_container.rect.height;
            // The width left after padding and gaps is shared by the cells: a width of 300,
            // padding of 10 and 10, spacing of 5 and three per row give (300 - 20 - 10) / 3 = 90.
            float cellWidth = (width
                               - m_grid.padding.left - m_grid.padding.right
                               - (m_entriesInRow - 1) * m_grid.spacing.x)/m_entriesInRow;
            float cellHeight = (height
                                - m_grid.padding.top - m_grid.padding.bottom
                                - (m_entriesInColumn - 1) * m_grid.spacing.y)/m_entriesInColumn;
            // A container too small for its padding and spacing leaves the old cell size in place.
            if (cellWidth <= 0 || cellHeight <= 0)
            {
                return;
            }
            m_grid.cellSize = new Vector2(cellWidth, cellHeight);
        }

        private void FitContent()
        {
            float width = m_container.rect.width;
            float cellWidth = (width
                               - m_grid.padding.left - m_grid.padding.right
                               - (m_entriesInRow - 1) * m_grid.spacing.x)/m_entriesInRow;
            // The ratio comes from the current cell size: 100 by 50 gives 0.5, so a cell 90 wide
            // becomes 45 high.
            float ratio = m_grid.cellSize.y/m_grid.cellSize.x;
            m_grid.cellSize = new Vector2(cellWidth, cellWidth*ratio);
            if (m_accurateHeight)
            {
                float height = m_container.rect.height;
                // The height becomes the container's full inner height, replacing the scaled one.
                m_grid.cellSize = new Vector2(m_grid.cellSize.x,
                    height - m_grid.padding.top - m_grid.padding.bottom);
            }
        }
    }
}
