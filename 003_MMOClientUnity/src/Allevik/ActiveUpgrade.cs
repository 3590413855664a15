/*
 * Plain data holder that pairs a vehicle and an item with an upgrade type, level, time difference
 * and float response time; it has no behaviour.
 */
using UnityEngine;

using MMO.Common.Operations;

namespace MMO.Client.Unity.Allevik
{
    public class ActiveUpgrade
    {
        public int VehicleId { get; set; }

        public int ItemId { get; set; }

        public EUpgradeType UpgradeType { get; set; }

        public int Level { get; set; }

        public int TimeDiff { get; set; }

        public float ResponceTime { get; set; }
    }
}
