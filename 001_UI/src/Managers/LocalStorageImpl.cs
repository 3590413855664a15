/*
 * Stores and loads typed values through TrueApi.Core's Load and Save. Key existence is checked by
 * calling a static HasKey method on the TrueApi.TryCatchObscuredPrefs type, which is found by
 * reflection in TrueApi.Core's assembly when the object is constructed. The default-value overload
 * relies on that check.
 */
using System.Reflection;
using MMO.Client.Unity;

namespace Managers
{
    public class LocalStorageImpl : ILocalStorage
    {

        private readonly MethodInfo m_methodInfo;

        public LocalStorageImpl()
        {
            // The type is looked up by name in the assembly that defines TrueApi.Core, so both
            // types must live in that same assembly.
            var type = typeof(TrueApi.Core).Assembly.GetType("TrueApi.TryCatchObscuredPrefs");

            m_methodInfo = type.GetMethod("HasKey");
        }

        /// <summary>
        /// Loads without checking whether the key exists; the overload taking defaultValue is the
        /// one that guards on HasKey.
        /// </summary>
        public T LoadStruct<T>(string name)
        {
            return TrueApi.Core.Instance.Load<T>(name);
        }
        public T LoadStruct<T>(string name, T defaultValue)
        {
            if (!HasKey(name))
            {
                return defaultValue;
            }
            return TrueApi.Core.Instance.Load<T>(name);
        }
        public void SaveStruct<T>(string name, T value)
        {
            TrueApi.Core.Instance.Save(name, value);
        }
        public bool HasKey(string name)
        {
            // Invoking with a null target calls HasKey as a static method, and the single name
            // argument must match its parameter list; the boxed result is cast back to bool.
            return (bool) m_methodInfo.Invoke(null, new object[] { name });
        }
    }
}
