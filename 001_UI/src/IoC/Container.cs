using Managers;
using MMO.Client.Unity;

namespace IoC
{
    /// <summary>
    /// The application's container: which class serves each service.
    /// </summary>
    public class Container : MMO.Common.IoC.Container
    {
        public static readonly Container Instance = new Container();

        private Container()
        {
            Config();
        }

        protected override void Config()
        {
            RegisterType<ILocalStorage>(() => new LocalStorageImpl());
        }
    }
}
