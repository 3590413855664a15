/*
 * Chainable Transform helpers for UI lists, each returning the transform it was called on. The Add
 * and Fill methods instantiate a prefab and let a callback or SetData fill the clone. Only then do
 * they parent it with worldPositionStays false, so the clone keeps its prefab's local layout. The
 * ForEach family walks direct children only.
 */
using System;
using EntryPoint;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Extensions
{
    public static class TransfromExtensions
    {
        public static Transform ClearContainer(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                AppEntry.DestroyGameObject(transform.GetChild(i).gameObject);
            }

            return transform;
        }

        public static Transform AddToContainer<T, C>(this Transform transform, T data, GameObject prefab, System.Action<T, C> callback)
        {
            var obj = GameObject.Instantiate(prefab);
            callback.Invoke(data, obj.GetComponent<C>());
            obj.transform.SetParent(transform, false);

            return transform;
        }

        public static Transform AddToContainer<C>(this Transform transform, C prefab, System.Action<C> callback) where C : Component
        {
            // A null prefab makes this call do nothing except return the transform.
            if (prefab == null)
            {
                return transform;
            }

            var obj = GameObject.Instantiate(prefab);
            callback.Invoke(obj);
            obj.transform.SetParent(transform, false);

            return transform;
        }

        public static Transform FillContainer<T, C>(this Transform transform, List<T> data, GameObject prefab, System.Action<T, C, int> callback)
        {
            // i is the item's position in data. It equals the new child's sibling index only when
            // the container had no children before the call.
            var i = 0;

            foreach (var item in data)
            {
                var obj = GameObject.Instantiate(prefab);
                callback.Invoke(item, obj.GetComponent<C>(), i);
                obj.transform.SetParent(transform, false);
                i++;
            }

            return transform;
        }

        public static Transform FillContainer<T, C>(this Transform transform, List<T> data, C prefab, System.Action<T, C, int> callback) where C : Component
        {
            var i = 0;

            foreach (var item in data)
            {
                // Instantiate on a component clones its whole GameObject and returns the clone's
                // component of the same type.
                var obj = GameObject.Instantiate(prefab);
                callback.Invoke(item, obj.GetComponent<C>(), i);
                obj.transform.SetParent(transform, false);
                i++;
            }

            return transform;
        }

        /// <summary>
        /// Overloads are told apart by the shape of the callback. This one needs a UIView&lt;T&gt;
        /// prefab, calls SetData before the optional callback, and passes no index.
        /// </summary>
        public static Transform FillContainer<T, C>(this Transform transform, List<T> data, C prefab, Action<T, C> callback = null) where C : UIView<T>
        {
            foreach (var item in data)
            {
                var obj = GameObject.Instantiate(prefab);
                obj.SetData(item);

                if (callback != null)
                {
                    callback.Invoke(item, obj);
                }

                obj.transform.SetParent(transform, false);
            }

            return transform;
        }

        public static Transform StraitForEach<T>(this Transform transform, System.Action<T> callback)
        {
            // The first T found on this object or its children must itself be an IEnumerable<T>.
            // Its items are visited, not the children.
            var comp = transform.GetComponentInChildren<T>();

            foreach (var item in (IEnumerable<T>)comp)
            {
                callback.Invoke(item);
            }

            return transform;
        }

        public static Transform ForEach<T>(this Transform transform, System.Action<T, int> callback)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Children without a T are still passed, as default, which is null for reference
                // types, together with their index.
                callback.Invoke(transform.GetChild(i).GetComponent<T>(), i);
            }

            return transform;
        }

        public static Transform ForEach<T>(this Transform transform, Func<T, bool> callback)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var res = callback.Invoke(transform.GetChild(i).GetComponent<T>());

                // Returning true from the callback stops the walk at that child.
                if (res)
                {
                    break;
                }
            }

            return transform;
        }

        public static Transform SafeForEach<T>(this Transform transform, System.Action<T> callback)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var comp = transform.GetChild(i).GetComponent<T>();

                if (comp == null)
                {
                    continue;
                }

                callback.Invoke(comp);
            }

            return transform;
        }


        /// <summary>
        /// Collects only direct children that carry a T, in sibling order, and does not search
        /// deeper descendants.
        /// </summary>
        public static List<T> GetChildrenComponents<T>(this Transform transform)
        {
            var components = new List<T>();

            transform.SafeForEach<T>(c => components.Add(c));

            return components;
        }
    }
}
