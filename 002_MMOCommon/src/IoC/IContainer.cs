/*
 * Contract for registering a factory per type and resolving instances through it.
 */
using System;

namespace MMO.Common.IoC
{
	public interface IContainer
	{
		void RegisterType<T>(Func<object> registerCallback);
		T Resolve<T>();
	}
}
