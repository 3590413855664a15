/*
 * Scene object whose fields marked with SynchProperty are updated by its base wrapper, which
 * reports each change to OnPropertyChanged with the field id. While a bonus is present, a collider
 * entering the trigger sends a pick-up request if it belongs to an item view. Changes to HaveBonus
 * and BonusId switch the visible bonus models, but only when m_view is assigned.
 */
using System;
using MMO.Common.World;
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;
using UnityEngine;

namespace MMO.Server.World.Objects
{
    [RequireComponent( typeof( BoxCollider ) )]
    class BonusGenerator : Client.Unity.World.Objects.SceneObjectWrapper
    {
        [SynchProperty(ItemFields.BonusId)]
        public int bonusId;
        [SynchProperty(ItemFields.HaveBonus)]
        public bool haveBonus ;
        [SynchProperty( ItemFields.BonusCooldown )]
        public float cooldown;
        [SynchProperty( ItemFields.Radius )]
        public float radius;

        [SynchProperty( ItemFields.FixedBonusId )]
        public int fixedBonusId=-1;


        public Transform m_view;
        public Transform[] m_types;

        private void OnTriggerEnter( Collider col )
        {
            // Without a bonus nothing can be collected, so no request is sent.
            if( !haveBonus )
                return;

            var item = col.GetComponent<Client.Unity.Items.ItemView>();
            // The collider may sit on a child of the item view's object, so the parent is checked
            // one level up.
            if( item == null )
            {
                if( col.transform.parent != null )
                    item = col.transform.parent.GetComponent<Client.Unity.Items.ItemView>();
            }

            if( item?.Item != null )
            {
                MMO.Client.Unity.Operations.TryPickUp.SendRequest( item.Item.Game, item.Item, this, null );
            }

        }

        protected override void OnPropertyChanged(Byte itemField)
        {
            if( m_view!=null && itemField == (byte)ItemFields.HaveBonus )
            {
                m_view.gameObject.SetActive( haveBonus );
            }

            if( m_view != null && itemField == (byte)ItemFields.BonusId )
            {
                // A value of -1 means no fixed bonus: every type model is hidden and only the one
                // at index bonusId is shown, so bonusId must be a valid index into m_types.
                if( fixedBonusId == -1 )
                {
                    foreach( var typeView in m_types )
                    {
                        typeView.gameObject.SetActive( false );
                    }
                    m_types[bonusId].gameObject.SetActive( true );
                }
                else
                    m_types [0].gameObject.SetActive( true );
            }
        }

    }
}
