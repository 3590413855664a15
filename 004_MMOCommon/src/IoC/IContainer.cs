using System;

namespace MMO.Common.IoC
{
    public interface IContainer
    {
        /// <summary>
        /// The registered callback returns object rather than T.
        /// </summary>
        void RegisterType<T>(Func<object> registerCallback);
        T Resolve<T>();
    }
}
