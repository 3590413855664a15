/*
 * World rectangle from two corner arrays with x at index 0 and y at index 1, e.g. corners (0,0)
 * and (100,50) give width 100 and height 50.
 */
namespace MMO.Client.Unity
{
    public class WorldData
    {
        public float[] BottomRightCorner { get; set; }
        public float Height { get { return BottomRightCorner[1] - TopLeftCorner[1]; } }
        public string Name { get; set; }
        public float[] TileDimensions { get; set; }
        public float[] TopLeftCorner { get; set; }

        public float Width { get { return BottomRightCorner[0] - TopLeftCorner[0]; } }
    }
}
