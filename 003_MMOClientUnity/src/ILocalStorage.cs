/*
 * Loads and saves named values of any type, with an optional default to use when loading.
 */
using System;

namespace MMO.Client.Unity
{
    public interface ILocalStorage
    {
        T LoadStruct<T>(String name);
        T LoadStruct<T>(String name, T defaultValue);
        void SaveStruct<T>(String name, T value);
    }
}
