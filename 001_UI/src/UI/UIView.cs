/*
 * Generic base for views that hold one data object of type T. SetData stores it, and SafeSetData
 * runs a callback only for a non-null component.
 */
using System;
using UI.Extensions;
using UnityEngine;

namespace UI
{
    public abstract class UIView<T> : MonoBehaviour
    {
        protected T m_data;

        public virtual void SetData(T data)
        {
            m_data = data;
        }

        protected void SafeSetData<C>(C uiComponent, Action<C> safeCallback)
        {
            if (uiComponent != null)
            {
                safeCallback(uiComponent);
            }
        }
    }
}
