/*
 * Spawn point carrying a team, drawn in the editor as a 3-unit cube: translucent red for team 1
 * and blue for any other team, an opaque outline, and an X across its top face.
 */
using UnityEngine;
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class PlayerSpawnPoint : SceneObjectWrapper
    {
        [SynchProperty(ItemFields.Team)]
        public int teamId;
        static readonly Color s_redColor = new Color(1, 0, 0, 0.5f);
        static readonly Color s_blueColor = new Color(0, 0, 1, 0.5f);

        void OnDrawGizmos()
        {
            // Saved here and restored at the end so other gizmos keep their colour.
            Color gizmoColor = Gizmos.color;

            Vector3 bound = Vector3.one * 3.0f;

            Gizmos.color = teamId == 1 ? s_redColor : s_blueColor;
            Gizmos.DrawCube(transform.position, bound);
            Gizmos.color = new Color(Gizmos.color.r, Gizmos.color.g, Gizmos.color.b, 1.0f);
            Gizmos.DrawWireCube(transform.position, bound);

            // Half extents of 1.5 put both diagonals on the top face.
            Vector3 hb = bound / 2.0f;

            Gizmos.DrawLine(transform.position + new Vector3(-hb.x, hb.y, hb.z), transform.position + new Vector3(hb.x, hb.y, -hb.z));
            Gizmos.DrawLine(transform.position + new Vector3(hb.x, hb.y, hb.z), transform.position + new Vector3(-hb.x, hb.y, -hb.z));

            Gizmos.color = gizmoColor;
        }
    }
}
