using System;
using System.Text;
using Steamworks;
using UnityEngine;

/// <summary>
/// Single owner of the Steamworks API lifetime. It initializes in Awake, pumps callbacks every
/// frame and shuts down from the owning instance's OnDestroy.
/// </summary>
class SteamManager : MonoBehaviour
{
	private static SteamManager _instance;
	private static SteamManager _Instance { get { return _instance; } }

	private bool _initialized;
	public static bool Initialized
	{
		// Unity's Object bool check is false both for null and for a destroyed instance.
		get { return _Instance ? _Instance._initialized : false; }
	}

	private SteamAPIWarningMessageHook_t _steamAPIWarningMessageHook;

	void Awake()
	{
		// A duplicate destroys its whole GameObject. Its OnDestroy then returns early because it
		// is not _instance, so Steam is not shut down.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;

		// These checks only log; initialization goes ahead anyway.
		if (!Packsize.Test())
		{
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try
		{
			// True means Steam will relaunch the game through the client, so this process quits.
			if (SteamAPI.RestartAppIfNecessary(new AppId_t(0u)))
			{
				Debug.LogError("[Steamworks.NET] RestartAppIfNecessary() returned true", this);
				Application.Quit();
				return;
			}
			else
			{
				Debug.Log("[Steamworks.NET] RestartAppIfNecessary() returned false, COOOL!", this);
			}
		}
		catch (System.DllNotFoundException e) // We catch this exception here, as it will be the first occurence of it.
		{
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
			Application.Quit();
			return;
		}

		// Initializes the Steamworks API.
		// If this returns false then this indicates one of the following conditions:
		// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
		// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
		// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
		// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
		// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
		// Valve's documentation for this is located here:
		// https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
		_initialized = SteamAPI.Init();
		// On failure _initialized stays false, so OnEnable, Update and OnDestroy all skip Steam
		// calls.
		if (!_initialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}
	}
	void OnEnable()
	{
		// Takes the empty slot so Initialized and OnDestroy treat this object as the owner.
		if (_instance == null)
		{
			_instance = this;
		}

		if (!_initialized)
		{
			return;
		}

		// The delegate is kept in a field so the GC cannot collect it while native code holds the
		// pointer. The null check registers it only once.
		if (_steamAPIWarningMessageHook == null)
		{
			_steamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(_steamAPIWarningMessageHook);
		}
	}

	// OnApplicationQuit gets called too early to shutdown the SteamAPI.
	// Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
	// Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be controlled.
	void OnDestroy()
	{
		Debug.Log("Steam Shutdown called", this);

		// Only the owner shuts Steam down.
		if (_instance != this)
		{
			return;
		}

		// Cleared before Shutdown so Initialized reports false from here on.
		_instance = null;

		if (!_initialized)
		{
			return;
		}

		Debug.Log("Steam Shutting down", this);
		SteamAPI.Shutdown();
	}

	void Update()
	{
		// Steam callbacks and call results are dispatched only from RunCallbacks, so this must run
		// every frame once initialized.
		if (!_initialized)
		{
			return;
		}

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}

	/// <summary>
	/// Severity is ignored; every Steam warning is logged at warning level.
	/// </summary>
	static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}
}
