/*
 * A Unity component exposing an Item that only subclasses can set.
 */
using UnityEngine;

namespace MMO.Client.Unity.Items
{
	public class ItemView : MonoBehaviour
	{
		public Item Item { get; protected set; }
	}
}
