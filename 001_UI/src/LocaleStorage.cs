/*
 * Wraps the ILocalStorage resolved from the IoC container in a single static instance that callers
 * reach through Instance. Loads first check a per-name cache dictionary and only fall through to
 * the wrapped storage on a miss. Saves write through to the wrapped storage and then drop that
 * name from the cache, so a later load cannot return the older cached value.
 */
using System;
using System.Collections.Generic;
using MMO.Client.Unity;
using MMO.Common.IoC;

public class LocaleStorage : ILocalStorage
{
    public static LocaleStorage Instance { get; private set; }
    
    private ILocalStorage m_storage;
    /// <summary>
    /// Boxed values keyed by storage name; a hit is cast straight back to the caller's T, so the
    /// cached object must be of that type.
    /// </summary>
    private Dictionary<string, object> m_cacheStructs;

    /// <summary>
    /// Runs once before first use of the type, so Instance already has its wrapped storage and
    /// empty cache when any member is called.
    /// </summary>
    static LocaleStorage()
    {
        Instance = new LocaleStorage();
        
        Instance.m_storage = IoC.Container.Instance.Resolve<ILocalStorage>();
        Instance.m_cacheStructs = new Dictionary<string, object>();
    }

    public T LoadStruct<T>(string name)
    {
        if (m_cacheStructs.ContainsKey(name))
        {
            return (T)m_cacheStructs[name];
        }

        return m_storage.LoadStruct<T>(name);
    }

    public T LoadStruct<T>(string name, T defaultValue)
    {
        if (m_cacheStructs.ContainsKey(name))
        {
            return (T)m_cacheStructs[name];
        }

        return m_storage.LoadStruct(name, defaultValue);
    }

    /// <summary>
    /// Runs the callback exactly once and saves whatever it returns under the given name.
    /// </summary>
    public void SaveStruct<T>( string name, Func<T> callback )
    {
        SaveStruct(name, callback());
    }

    public void SaveStruct<T>(string name, T value)
    {
        m_storage.SaveStruct(name, value);
        m_cacheStructs.Remove(name);
    }
}
