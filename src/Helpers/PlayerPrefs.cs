using UnityEngine;

namespace MideLix.Helpers{
    /// <summary>
    /// Helper class to wrap bool values in Unity's PlayerPrefs.
    /// </summary>
	public class PlayerPrefs : UnityEngine.PlayerPrefs {
	
		/// <summary>
		/// Sets a bool value to a playerpref. Helper Method to set playerprefs without needing to get used to using Int instead of Bool.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">If set to <c>true</c> value.</param>
		public static void SetBool(string key, bool value)
		{
			// Stored as 1 for true and 0 for false, and both GetBool overloads read only 1 as
			// true.
			UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
		
		/// <summary>
		/// Gets a bool value from within Unity's Playerprefs
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="key">Key.</param>
		public static bool GetBool(string key)
		{
			// A missing key reads false, and any stored value other than 1, for example 2, also
			// reads false.
			return UnityEngine.PlayerPrefs.HasKey(key) && UnityEngine.PlayerPrefs.GetInt(key) == 1;
		}
		
		/// <summary>
		/// Gets a bool value from within Unity's Playerprefs and returns a default value if said key is null.
		/// </summary>
		/// <returns>The bool.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">If set to <c>true</c> default value.</param>
		public static bool GetBool(string key, bool defaultValue)
		{
			if (UnityEngine.PlayerPrefs.HasKey(key))
			{
				return UnityEngine.PlayerPrefs.GetInt(key) == 1;
			}
		
			// Reached only when the key was never set, so a stored 0 returns false, not the
			// default.
			return defaultValue;
		}
	
	}
}
