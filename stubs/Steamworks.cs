// Stand-in for Steamworks.NET (Steamworks, SteamManager): Steam counts as running where a
// steam_appid.txt file is in the working folder; stats requests are answered at once and the
// achievements stored are kept for the host to show.
using System;
using System.Collections.Generic;
using System.IO;

public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized { get { return File.Exists("steam_appid.txt"); } }
}

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

	public struct UserStatsReceived_t
	{
		public EResult m_eResult;
	}

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		internal static readonly List<DispatchDelegate> s_Handlers = new List<DispatchDelegate>();

		public static Callback<T> Create(DispatchDelegate func)
		{
			s_Handlers.Add(func);
			return new Callback<T>();
		}
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_Set = new HashSet<string>();
		/// <summary>The achievements stored so far, for the host.</summary>
		public static readonly List<string> Stored = new List<string>();

		public static bool RequestCurrentStats()
		{
			if (!SteamManager.Initialized)
				return false;
			foreach (Callback<UserStatsReceived_t>.DispatchDelegate handler in Callback<UserStatsReceived_t>.s_Handlers.ToArray())
				handler(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			s_Set.Add(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			foreach (string name in s_Set)
				if (!Stored.Contains(name))
					Stored.Add(name);
			s_Set.Clear();
			return true;
		}
	}
}
