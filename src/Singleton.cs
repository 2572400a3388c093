using UnityEngine;

/// <summary>
/// Base of the scene's single managers. Instance finds the scene's object the first time it is
/// asked for, and again after that object has been destroyed; it is null when there is none.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}

			return _instance;
		}
	}
}
