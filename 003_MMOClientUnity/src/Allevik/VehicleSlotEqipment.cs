/*
 * Plain data record holding an integer count and maximum load.
 */
using UnityEngine;

namespace MMO.Client.Unity.Allevik
{
    public class VehicleSlotEqipment
    {
        public int Count;
        public int maxLoad;
    }
}
