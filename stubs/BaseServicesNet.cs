// Small working replacement for the vendor library BelsaTra.BaseServicesNet,
// written from its callers, with only the members the product calls.

using System;
using System.Collections.Generic;

namespace BelsaTra.BaseServicesNet
{
	/// <summary>Typed access to configuration values.</summary>
	public interface IConfig
	{
		bool Is(string key);
		int GetInt(string key);
		string GetString(string key);
		void Set(string key, bool value);
		void Set(string key, int value);
		void Set(string key, string value);
	}

	/// <summary>In-memory configuration store kept for the life of the process.</summary>
	public class Config : IConfig
	{
		private readonly object sync = new object();
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);

		/// <summary>The one shared instance.</summary>
		public static Config Instance { get; } = new Config();

		/// <summary>Stores the default unless the key already holds a value.</summary>
		public void Register(string key, bool defaultValue)
		{
			RegisterValue(key, defaultValue);
		}

		/// <summary>Stores the default unless the key already holds a value.</summary>
		public void Register(string key, int defaultValue)
		{
			RegisterValue(key, defaultValue);
		}

		/// <summary>Stores the default unless the key already holds a value.</summary>
		public void Register(string key, string defaultValue)
		{
			RegisterValue(key, defaultValue);
		}

		public bool Is(string key)
		{
			return Get<bool>(key);
		}

		public int GetInt(string key)
		{
			return Get<int>(key);
		}

		public string GetString(string key)
		{
			return Get<string>(key);
		}

		public void Set(string key, bool value)
		{
			SetValue(key, value);
		}

		public void Set(string key, int value)
		{
			SetValue(key, value);
		}

		public void Set(string key, string value)
		{
			SetValue(key, value);
		}

		private void RegisterValue(string key, object value)
		{
			lock (sync)
			{
				if (!values.ContainsKey(key))
				{
					values[key] = value;
				}
			}
		}

		private void SetValue(string key, object value)
		{
			lock (sync)
			{
				values[key] = value;
			}
		}

		private T Get<T>(string key)
		{
			lock (sync)
			{
				object value;
				if (values.TryGetValue(key, out value) && value is T)
				{
					return (T)value;
				}
				return default(T);
			}
		}
	}

	/// <summary>Describes a configuration change.</summary>
	public class ConfigChangeEventArgs : EventArgs
	{
		/// <summary>Splits a key at its last '.' into section and entry.</summary>
		public static bool SplitKey(string key, out string section, out string entry)
		{
			section = null;
			entry = null;
			if (key == null)
			{
				return false;
			}
			int index = key.LastIndexOf('.');
			if (index <= 0 || index == key.Length - 1)
			{
				return false;
			}
			section = key.Substring(0, index);
			entry = key.Substring(index + 1);
			return true;
		}
	}
}
