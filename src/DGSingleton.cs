using UnityEngine;

/// <summary>
/// Singleton base: Instance is the live T in the scene, or a new GameObject carrying T when there is
/// none. Reachable as both DGSingleton&lt;X&gt;.Instance and X.Instance.
/// </summary>
public class DGSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so a new scene finds or makes a fresh one.
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
				if (s_instance == null)
				{
					// One made on demand holds no scene data, so it is kept across scene loads.
					GameObject obj = new GameObject(typeof(T).Name);
					s_instance = obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
				}
			}
			return s_instance;
		}
	}
}
