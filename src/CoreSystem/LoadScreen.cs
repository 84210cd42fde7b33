/*
 * Keeps a single LoadScreen alive across scene loads. Awake destroys the whole GameObject of any
 * later copy and registers the first one. OnDestroy clears the static reference only for the
 * registered instance. AddLoadScreen creates the object only when none is registered.
 */
using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// Loading-screen object kept across scene loads; one at a time.
	/// </summary>
	[AddComponentMenu("Core/LoadScreen")]
	public class LoadScreen : MonoBehaviour
	{
		private static LoadScreen _instance = null;

		public static LoadScreen Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Destroy(gameObject);
				return;
			}
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public static void AddLoadScreen()
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("LoadScreen");
				go.AddComponent<LoadScreen>();
			}
		}
	}
}
