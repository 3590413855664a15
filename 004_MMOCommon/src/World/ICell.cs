/*
 * Describes one grid cell: its position and index, a point containment test, and whether it is
 * passable.
 */
using System;

using MMO.Common.Mathv;

namespace MMO.Common.World
{
    public enum ECellType
    {
        FREE,
        NOT_PASS
    }

    public interface ICell
    {
        Vec3 Center { get; }
        Vec3 WorldPos { get; }
        Vector Index { get; }

        bool IsInside(Vec3 vPoint);
        ECellType Type { get; }
    }
}
