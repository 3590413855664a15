/*
 * Contract for a sized, positioned grid of cells that can be saved to and loaded from a file,
 * looked up by point, and checked for adjacency.
 */
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    public interface IGrid
    {
        int Width
        {
            get;
        }

        int Height
        {
            get;
        }

        float CellSize
        {
            get;
        }
        Vec3 Pos
        {
            get;
        }

        bool Save(string strFileName);
        bool Load(string strFileName);

        ICell GetCell(Vec3 vPoint);
        ICell[,,] Cells { get; }

        /// <summary>
        /// Adjacency is judged from two cell objects, not from points.
        /// </summary>
        bool IsNeighboring(ICell first, ICell second);
    }
}
