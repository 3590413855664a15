/*
 * Issues ids from one static counter shared by all instances; after ResetIdOffset the next id is
 * 1.
 */
using UnityEngine;

namespace MMO.Client.Unity.World.Objects
{
    public class UniqueId : MonoBehaviour
    {
        static private int s_oldId = 0;
        public int id;

        public void RebuildId()
        {
			s_oldId++;
			id = s_oldId;
		}

		public static void ResetIdOffset()
		{
			s_oldId = 0;
		}
    }
}
