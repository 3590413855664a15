/*
 * Keeps one factory callback per type. Resolve calls that callback again on every request and
 * casts its result to T.
 */
using System;
using System.Collections.Generic;

namespace MMO.Common.IoC
{
	public abstract class Container : IContainer
	{
		private readonly Dictionary<Type, Func<object>> m_registredTypes = new Dictionary<Type, Func<object>>();

		protected abstract void Config();

		public void RegisterType<T>(Func<object> registerCallback)
		{
			// Dictionary.Add throws if the same type is registered twice.
			m_registredTypes.Add(typeof(T), registerCallback);
		}

		public T Resolve<T>()
		{
			var key = typeof(T);
			if (!m_registredTypes.ContainsKey(key))
				return default (T);
			
			return (T) m_registredTypes[key].Invoke();
		}
	}
}
