/*
 * Base view that links a scene object to a network Item. Unity's Start, OnDestroy and collision
 * callbacks forward to virtual hooks. AttachTo swaps items in order: detach hooks first, then
 * attach hooks, with interactor add and remove events mapped to spawning or destroying
 * InteractorView children.
 */
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.NetData;
using UnityEngine;
using System;

namespace LevelObjects
{
    public class ItemView : MMO.Client.Unity.Items.ItemView
    {
        /// <summary>
        /// Defaults to 0, and subclasses can override it.
        /// </summary>
        public virtual float DestroyDelay
        {
            get { return 0; }
        }

        public Action onAttachItem;
        public Action onDetachItem;

        void Start()
        {
            OnStart();
        }

        /// <summary>
        /// Destroying the object runs OnEnd and then detaches the item, so the subclass detach
        /// logic still runs.
        /// </summary>
        void OnDestroy()
        {
            OnEnd();
            AttachTo(null);
        }

        void OnCollisionEnter(Collision col)
        {
            OnCollision(col);
        }

        /// <summary>
        /// The old item's handlers and OnDetachItem run before the new item is stored. Passing null
        /// only detaches, and attaching the same item twice re-subscribes it cleanly.
        /// </summary>
        public void AttachTo(Item item)
        {
            if (this.Item != null)
            {
                this.Item.AddInteractor -= OnAddInteractor;
                this.Item.RemoveInteractor -= OnRemoveInteractor;

                OnDetachItem();
                if (onDetachItem != null)
                    onDetachItem();
            }
            if (item != null)
            {
                this.Item = item;
                OnAttachItem();
                if (onAttachItem != null)
                    onAttachItem();
                this.Item.AddInteractor += OnAddInteractor;
                this.Item.RemoveInteractor += OnRemoveInteractor;
            }
            else
                this.Item = null;
        }

        public virtual void HideFromRadar(bool bHide)
        {

        }

        /// <summary>
        /// Factory builds the interactor under this transform, where OnRemoveInteractor later looks
        /// for it.
        /// </summary>
        protected virtual void OnAddInteractor(Item item, int interactorId, int iInstanceId)
        {
            Factory.Instance.InstanceInteractor(interactorId, iInstanceId, transform);
        }

        /// <summary>
        /// Checks direct children only and destroys every InteractorView whose InstanceId matches,
        /// not just the first.
        /// </summary>
        protected virtual void OnRemoveInteractor(Item item, int iInstanceId)
        {
            for (int iCount = transform.childCount, i = 0; i < iCount; ++i)
            {
                InteractorView interactorView = transform.GetChild(i).GetComponent<InteractorView>();

                if (interactorView == null)
                    continue;

                if (interactorView.InstanceId != iInstanceId)
                    continue;

                EntryPoint.AppEntry.DestroyGameObject(interactorView.gameObject, 0);
            }
        }

        protected virtual void OnAttachItem()
        {

        }

        protected virtual void OnDetachItem()
        {

        }

        protected virtual void OnCollision(Collision col)
        {

        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnUpdate()
        {

        }

        protected virtual void OnLateUpdate()
        {

        }

        protected virtual void OnEnd()
        {

        }
    }
}
