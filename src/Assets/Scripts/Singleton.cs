/*
 * Base for components that expect one live instance. Instance returns the registered object, finds
 * one in the scene, or creates a new GameObject carrying T. Awake registers the first instance and
 * keeps it across scene loads. Later copies destroy themselves and set shouldDestroy.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance = null;
	static bool _isShuttingDown = false;
	static object _lock = new object();

	/// <summary>
	/// Set by the base Awake on duplicates, so overrides can return early after calling base.Awake.
	/// </summary>
	protected bool shouldDestroy = false;
	
	public static T Instance
	{
		get
		{
			// After quit, returns null instead of creating a new object during teardown.
			if (_isShuttingDown)
			{
				Debug.LogWarning(string.Format("[Singleton]\u00A0Instance\u00A0'{0}'\u00A0already\u00A0destroyed.\u00A0Returning\u00A0null.", typeof(T)));
				return null;
			}

			lock (_lock)
			{
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = typeof(T).ToString() + "\u00A0(Singleton)";
					}
				}

				return _instance;
			}
		}
	}
	
	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
			DontDestroyOnLoad(_instance.gameObject);
		}
		else
		{
			// Destroy takes effect at end of frame, so the subclass's Awake code still runs unless
			// it checks shouldDestroy.
			if (_instance != this as T)
			{
				Destroy(gameObject);
				shouldDestroy = true;
				return;
			}
		}
	}

	private void OnApplicationQuit()
	{
		_isShuttingDown = true;
	}
}
