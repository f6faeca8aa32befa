// Stand-in for small plug-ins: CodeStage Anti-Cheat's ObscuredPrefs, PlayerPrefsX and Nice Vibrations.
// Not their code; written from the game's calls. Values are kept in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	}
}

namespace MoreMountains.NiceVibrations
{
	// The game only imports the namespace.
	internal static class NamespaceMarker { }
}

// Bools as ints 1/0; a bool array as a string of '1' and '0'.
public static class PlayerPrefsX
{
	public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
	public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	public static bool[] GetBoolArray(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		bool[] a = new bool[s.Length];
		for (int i = 0; i < s.Length; i++) a[i] = s[i] == '1';
		return a;
	}

	public static void SetBoolArray(string key, bool[] value)
	{
		char[] c = new char[value.Length];
		for (int i = 0; i < value.Length; i++) c[i] = value[i] ? '1' : '0';
		PlayerPrefs.SetString(key, new string(c));
	}
}
