/*
 * Stops enemy bullets that enter this trigger: a bullet whose item team differs from the parent
 * view's item team is returned to its pool.
 */
using UnityEngine;
using Utils;

namespace LevelObjects
{
		public class ShieldInteractorView : InteractorView
		{
			private void OnTriggerEnter(Collider col)
			{
				Bullet bullet = col.GetComponent<Bullet>();
				if (bullet != null && bullet.Item != null)
				{
					ItemView owner = transform.parent.GetComponent<ItemView>();
					if (bullet.Item.Team != owner.Item.Team)
					{
						bullet.GetComponent<ObjectInPool>().SetNoUse();
					}
				}
			}
		}
}
