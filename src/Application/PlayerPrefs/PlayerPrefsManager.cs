/*
 * Gives typed access to values kept in Unity's PlayerPrefs, and writes them to disk when the
 * application pauses. GetPreference lowercases the name and caches one Preference<T> per name.
 * Each Preference reads its stored value once, when it is created, and writes through to
 * PlayerPrefs every time Value is set. OnAwake subscribes pause saving and destroy cleanup to
 * ApplicationManager events, and OnDestroy removes both. Only string, int, float and bool are
 * accepted, and bool is stored as the int 1 or 0.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace LannoLor.Application.PlayerPrefs
{
	public sealed class PlayerPrefsManager : BaseManager
	{
		/// <summary>
		/// Keyed by lowercased name; holds Preference&lt;T&gt; objects of different T behind the
		/// non-generic base.
		/// </summary>
		private readonly Dictionary<string, Preference> preferences = new Dictionary<string, Preference>();

		public Preference<TPreference> GetPreference<TPreference>(string name, TPreference defaultValue = default(TPreference)) where TPreference : IComparable, IConvertible
		{
			// Lowercasing makes "Volume" and "volume" the same cache entry and the same stored
			// key.
			name = name.ToLower();
			// Only the first request creates the preference and uses defaultValue; later requests
			// ignore the defaultValue they pass.
			if(!preferences.ContainsKey(name))
			{
				preferences.Add(name, new Preference<TPreference>(name, defaultValue));
			}
			// Throws InvalidCastException if the name was first requested with another type, e.g.
			// first as int and now as float.
			return (Preference<TPreference>) preferences[name];
		}
		public void Save()
		{
			UnityEngine.PlayerPrefs.Save();
		}
		public void DeleteAll()
		{
			UnityEngine.PlayerPrefs.DeleteAll();
		}

		internal override void OnAwake(ApplicationManager applicationManager)
		{
			base.OnAwake(applicationManager);

			ApplicationManager.DoOnDestroy += OnDestroy;
			ApplicationManager.ApplicationPause += SavePreferences;
		}
		private void OnDestroy()
		{
			ApplicationManager.DoOnDestroy -= OnDestroy;
			ApplicationManager.ApplicationPause -= SavePreferences;
		}
		private void SavePreferences(bool pauseStatus)
		{
			// Going to background passes true and saves; resuming passes false and does nothing.
			if(pauseStatus)
			{
				Save();
			}
		}

		public abstract class Preference
		{
			protected readonly string Name;

			internal readonly PreferenceType Type;

			/// <summary>
			/// Maps T to a storage kind; any other type throws before the key is built.
			/// </summary>
			protected Preference(Type type, string key)
			{
				if(type == AllowedType.String)
				{
					Type = PreferenceType.String;
				}
				else if(type == AllowedType.Int)
				{
					Type = PreferenceType.Int;
				}
				else if(type == AllowedType.Float)
				{
					Type = PreferenceType.Float;
				}
				else if(type == AllowedType.Bool)
				{
					Type = PreferenceType.Bool;
				}
				else
				{
					throw new Exception($"Template type should only be string, int, float, or bool, but NOT {type}");
				}

				// Prefixes the key, so "volume" is stored as companyName.productName.volume.
				Name = $"{UnityEngine.Application.companyName}.{UnityEngine.Application.productName}.{key}";
			}

			protected static class AllowedType
			{
				internal static readonly Type String = typeof(string);
				internal static readonly Type Int = typeof(int);
				internal static readonly Type Float = typeof(float);
				internal static readonly Type Bool = typeof(bool);
			}

			internal enum PreferenceType
			{
				String,
				Int,
				Float,
				Bool
			}
		}

		public sealed class Preference<T> : Preference where T : IComparable, IConvertible
		{
			/// <summary>
			/// Picked once in the constructor, so the Value setter reaches the matching typed
			/// PlayerPrefs setter without switching on Type.
			/// </summary>
			private readonly Action<Preference<T>, T> setValue;

			private T currentValue;

			private readonly T defaultValue;

			internal Preference(string key, T defaultValue) : base(typeof(T), key)
			{
				this.defaultValue = defaultValue;
				switch(Type)
				{
					case PreferenceType.String:
						// The double cast through object is needed because T is generic; each case
						// is reached only when T is exactly that type.
						currentValue = (T) (object) UnityEngine.PlayerPrefs.GetString(Name, defaultValue as string);
						setValue = SetValueAsString;
						break;
					case PreferenceType.Int:
						currentValue = (T) (object) UnityEngine.PlayerPrefs.GetInt(Name, (int) (object) defaultValue);
						setValue = SetValueAsInt;
						break;
					case PreferenceType.Float:
						currentValue = (T) (object) UnityEngine.PlayerPrefs.GetFloat(Name, (float) (object) defaultValue);
						setValue = SetValueAsFloat;
						break;
					case PreferenceType.Bool:
						// A stored 1 reads as true; any other stored int reads as false.
						currentValue = (T) (object) (UnityEngine.PlayerPrefs.GetInt(Name, (bool) (object)defaultValue ? 1 : 0) == 1);
						setValue = SetValueAsBool;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			public T Value
			{
				get { return currentValue; }
				// Updates the cached value, then writes it to PlayerPrefs; the write reaches disk
				// on Save or on the next pause.
				set { setValue(this, currentValue = value); }
			}

			public void Reset()
			{
				// Deletes the stored key and restores the default given when this preference was
				// first created.
				UnityEngine.PlayerPrefs.DeleteKey(Name);
				currentValue = defaultValue;
			}

			private static void SetValueAsString(Preference<T> preference, T value)
			{
				UnityEngine.PlayerPrefs.SetString(preference.Name, value as string);
			}
			private static void SetValueAsInt(Preference<T> preference, T value)
			{
				UnityEngine.PlayerPrefs.SetInt(preference.Name, (int) (object) value);
			}
			private static void SetValueAsFloat(Preference<T> preference, T value)
			{
				UnityEngine.PlayerPrefs.SetFloat(preference.Name, (float) (object) value);
			}
			private static void SetValueAsBool(Preference<T> preference, T value)
			{
				UnityEngine.PlayerPrefs.SetInt(preference.Name, (bool)(object)value ? 1 : 0);
			}
		}
	}
}
