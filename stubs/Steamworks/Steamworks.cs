// Stand-in for Steamworks.NET: a Steam client that is not running, so SteamAPI.Init() fails and nothing is granted or reported.
using System.Text;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultInvalidParam = 8,
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	// Registered callbacks are never dispatched: there is no client to send them.
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		readonly DispatchDelegate _func;
		Callback(DispatchDelegate func) { _func = func; }
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
	}

	public static class Packsize
	{
		public static bool Test() { return true; }
	}

	public static class DllCheck
	{
		public static bool Test() { return true; }
	}

	public static class SteamAPI
	{
		public static bool RestartAppIfNecessary(AppId_t appId) { return false; }
		public static bool Init() { return false; }
		public static void RunCallbacks() { }
		public static void Shutdown() { }
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t function) { }
	}

	public static class SteamUser
	{
		/// <summary>
		/// This gives a zero ID; the real call gives the signed-in user's ID.
		/// </summary>
		public static CSteamID GetSteamID() { return new CSteamID(); }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(0u); }
		/// <summary>
		/// This gives an empty string; the real call gives the language set in the Steam client.
		/// </summary>
		public static string GetSteamUILanguage() { return string.Empty; }
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }
		public static bool StoreStats() { return false; }
		public static bool GetStat(string pchName, out int pData) { pData = 0; return false; }
		/// <summary>
		/// Nothing is stored here; the real call updates the cached stat once stats have been
		/// received.
		/// </summary>
		public static bool SetStat(string pchName, int nData) { return false; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = false; return false; }
		public static bool SetAchievement(string pchName) { return false; }
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return string.Empty; }
		public static bool ResetAllStats(bool bAchievementsToo) { return false; }
	}
}
