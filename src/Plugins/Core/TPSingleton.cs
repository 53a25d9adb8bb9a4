/*
 * Generic singleton base. Get finds and caches the scene's T on first use. Awake keeps the first
 * instance and destroys later duplicates. Kill clears the cache so the next Get searches the scene
 * again.
 */
using UnityEngine;

public class TPSingleton<T> : TPBehavior where T : TPBehavior
{
	// -----------------
	private static T _instance = null;
	public static T Get(bool justCheck = false)
	{
		if (_instance == null)
		{
			// This search runs only while nothing is cached; justCheck suppresses the error when
			// no instance exists.
			_instance = FindObjectOfType<T>();
			if (_instance == null && !justCheck)
			{
                Debug.LogError("Need to have an instance within the scene in order to make a singleton.\nPlease add a [" + typeof(T) + "] to the scene.");
			}
		}
		return _instance;
	}

	// -----------------
	public static void Kill()
	{
		_instance = null;
	}

	// -----------------
	[SerializeField, Tooltip("Only work if the GameObject is at the root of the scene")]
	private bool _dontDestroyOnLoad;

	// -----------------
	protected override void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}

		if (_instance != this)
		{
			// A duplicate sharing the kept instance's GameObject loses only this component;
			// otherwise its whole GameObject is destroyed.
			if (_instance.gameObject == gameObject) // Same game object, in this case destroy only the component
				Destroy(this);
			else // game objects are different in this case destroy the game object
				Destroy(gameObject);
		}
		else if (_dontDestroyOnLoad)
			DontDestroyOnLoad(gameObject);

		base.Awake();
    }
}
