/*
 * Plain data record for a friend: numeric id, name and online flag.
 */
using UnityEngine;

namespace MMO.Client.Unity.Allevik
{
    public class FriendInfo
    {
        public int id;
        public string name;
        public bool online;
    }
}
