using UnityEngine;
using System.Collections.Generic;
using EntryPoint;

public class GlobalDataStorageManager : MonoBehaviour
{
		private static GlobalDataStorageManager s_manager;

		private Dictionary<string, object> m_data = new Dictionary<string, object>();

		public static GlobalDataStorageManager Instance
		{
			get
			{
				// Searches the scene the first time if Awake has not yet set the instance; logs an
				// error when none exists.
				if (s_manager == null)
				{
					s_manager = FindObjectOfType(typeof(GlobalDataStorageManager)) as GlobalDataStorageManager;
					if (s_manager == null)
						Debug.LogError("There needs to be one active GlobalDataStorageManager script on a GameObject in your scene.");
				}

				return s_manager;
			}
		}

		void Awake()
		{
			SingletonUtils.SetupSingleton<GlobalDataStorageManager>(ref s_manager, this);
		}

		/// <summary>Returns true if the key exists.</summary>
		public bool HasData(string name)
		{
			return m_data.ContainsKey(name);
		}

		/// <summary>Gets data by name. Second variant returns a default value if the name hasn't been used.</summary> 
		public T GetData<T>(string name)
		{
			if (!m_data.ContainsKey(name)) { return default(T); }
			// Throws InvalidCastException when the stored value is not of type T.
			return (T)m_data[name];
		}
		public T GetData<T>(string name, T defaultValue)
		{
			if (!m_data.ContainsKey(name)) { return defaultValue; }
			return (T)m_data[name];
		}

		/// <summary>Sets data by name. Overwrites data that already exists.</summary> 
		public void SetData<T>(string name, T data)
		{
			// SetData adds a new name or replaces the old value, so names are never duplicated.
			if (!m_data.ContainsKey(name)) { m_data.Add(name, data); }
			else { m_data[name] = data; }
		}

		/// <summary>Removes and returns data of given name. Returns default if missing; second version returns the defaultValue.</summary> 
		public T PopData<T>(string name)
		{
			// A missing name returns default(T), which looks the same as a stored default value.
			if (!m_data.ContainsKey(name)) { return default(T); }
			T result = (T)m_data[name];
			m_data.Remove(name);
			return result;
		}
		public T PopData<T>(string name, T defaultValue)
		{
			if (!m_data.ContainsKey(name)) { return defaultValue; }
			T result = (T)m_data[name];
			m_data.Remove(name);
			return result;
		}
}
