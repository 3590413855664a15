/*
 * Single-precision constants for angle conversion, pi and the two infinities.
 */
using System;

namespace MMO.Common.Mathv
{
    public struct Const
    {
        /// <summary>
        /// Rounded values: Deg2Rad times Rad2Deg gives about 1.0000008, so round trips drift
        /// slightly.
        /// </summary>
        public const float Deg2Rad = 0.0174533f;
        public const float Infinity = Single.PositiveInfinity;
        public const float NegativeInfinity = Single.NegativeInfinity;
        public const float PI = 3.14159f;
        public const float Rad2Deg = 57.2958f;
    };
}
