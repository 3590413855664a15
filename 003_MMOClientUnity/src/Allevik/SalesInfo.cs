/*
 * Plain data record pairing a token string with a vehicle id.
 */
using UnityEngine;

namespace MMO.Client.Unity.Allevik
{
    public class SalesInfo
    {
        public string token;
        public int vehicleId;
    }
}
