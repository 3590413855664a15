/*
 * Waypoint with a team and type whose parent is the explicitly assigned waypoint rather than the
 * transform's parent; it moves to the Ignore Raycast layer on start.
 */
using UnityEngine;
using MMO.Common;
using MMO.Common.World;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class NpcWayPoint : SceneObjectWrapper
    {
        [SynchProperty(ItemFields.Team)]
        public int teamId;
        [SynchProperty(ItemFields.WaypointType)]
        public byte type;
        public NpcWayPoint parent;
        public override ISceneObject Parent { get => parent; }
        public override void OnStart()
        {
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }
}
