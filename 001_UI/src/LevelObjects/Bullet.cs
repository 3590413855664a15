using MMO.Client.Unity;
using MMO.Common.NetData;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// View of a shot in flight (a pooled object): it keeps to the position of its network item
    /// and flies on with the server's velocity between moves.
    /// </summary>
    public class Bullet : ItemView
    {
        private Vector3 m_vVelocity;

        protected override void OnAttachItem()
        {
            Item.Moved += Item_Moved;
            Item.Teleported += Item_Teleported;
            m_vVelocity = Vector3.zero;
            transform.position = Item.Position;
        }

        protected override void OnDetachItem()
        {
            Item.Moved -= Item_Moved;
            Item.Teleported -= Item_Teleported;
        }

        void Item_Moved(Item item, ItemMoved moved)
        {
            transform.position = item.Position;
            m_vVelocity = moved.m_bMove ? new Vector3(moved.m_fSvVelX, 0.0f, moved.m_fSvVelY) : Vector3.zero;
        }

        void Item_Teleported(Item item)
        {
            transform.position = item.Position;
            transform.rotation = Quaternion.Euler(0.0f, item.Rotation, 0.0f);
        }

        void Update()
        {
            transform.position += m_vVelocity * Time.deltaTime;
        }
    }
}
