/*
 * Scene object holding a server-synchronised activation rule, box size and list of object ids,
 * shown in the editor as a translucent green box.
 */
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;
using UnityEngine;

namespace MMO.Client.Unity.World.Objects
{
    public class ActivationTrigger : SceneObjectWrapper
    {
        [SynchProperty(ItemFields.ActivationRule)] public EActivationRule activationRule;
        [SynchProperty(ItemFields.Bound)] public MMO.Common.Mathv.Vec3 bound;
        [SynchProperty(ItemFields.Objects)] public System.Collections.Generic.List<int> objects;

        public void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.4f, 1.0f, 0.3f, 0.7f);
            // The bound is used as the full box size, not half extents.
            Gizmos.DrawCube(transform.position, new Vector3(bound.x, bound.y, bound.z));
        }
    }
}
