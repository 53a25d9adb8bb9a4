/*
 * Holds per-build switches for store, demo, convention and analytics, plus per-store info. It
 * turns the Steam checker on only for Steam builds.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreInfos
{
	public E_Store Store;
	public string Link;
}

public class BuildSettings : TPSingleton<BuildSettings>
{
	[Space]
	[SerializeField] protected E_Store _store;
	[SerializeField] protected bool _demo;
	[SerializeField] protected bool _convention;
	[SerializeField] protected bool _unityAnalytics;

	[Tooltip("Unlink it if you don't want it in your build")]
	[Space]
	[SerializeField] protected ScreenSaver _conventionScreenSaver;

	[SerializeField] protected StoreInfos[] _storeInfosList;

	public bool _Demo { get { return _demo; } }
	public bool _Convention { get { return _convention; } }
	/// <summary>
	/// Analytics is always reported off in demo builds, whatever the flag says.
	/// </summary>
	public bool _UnityAnalytics { get { return _unityAnalytics && !_demo; } }
	public ScreenSaver _ConventionScreenSaver { get { return _conventionScreenSaver; } }

	public StoreInfos GetStoreInfos()
	{
		StoreInfos infos = null;
		if (_storeInfosList != null)
		{
			for (int i = 0; i < _storeInfosList.Length; i++)
			{
				// An Undefined entry is kept as a fallback while the search goes on for an exact
				// store match, which ends the loop. Example: with [Undefined, Steam] and store
				// Steam, the result is the Steam entry, and with an unlisted store it is the last
				// Undefined entry seen.
				if (_storeInfosList[i].Store == _store || _storeInfosList[i].Store == E_Store.Undefined)
				{
					infos = _storeInfosList[i];
					if (_storeInfosList[i].Store != E_Store.Undefined || _store == E_Store.Undefined)
						break;
				}
			}
		}

		return infos;
	}

	protected override void Awake()
	{
		base.Awake();

		// The checker is touched only when Get(true) passes, and it is deactivated for any store
		// other than Steam.
		if (SteamChecker.Get(true))
			SteamChecker.Get().gameObject.SetActive(_store == E_Store.Steam);
	}
}
