using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	// The T in the scene, else a new GameObject named after T, kept across level loads.
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T> ();
				if (instance == null)
				{
					GameObject singleton = new GameObject (typeof(T).Name);
					instance = singleton.AddComponent<T> ();
					DontDestroyOnLoad (singleton);
				}
			}
			return instance;
		}
	}
}
