/*
 * Keeps a singleton list of held key names. UseKey removes one matching entry, so a key that
 * appears twice can be used twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyManager : MonoBehaviour
{
	public List<string> Keys;

	public static KeyManager Instance;

	private void Start()
	{
		Instance = this;
	}

	public static bool UseKey(string key)
	{
		if (Instance.Keys.Contains(key))
		{
			Instance.Keys.Remove(key);
			return true;
		}
		return false;
	}

	public static void AddKey(string key)
	{
		Instance.Keys.Add(key);
	}
}
