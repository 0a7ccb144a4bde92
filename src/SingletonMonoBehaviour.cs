/*
 * Gives each MonoBehaviour type T one shared instance, resolved lazily. Instance first looks for
 * an existing T in the scene; if there is none, it builds a new GameObject with T attached, names
 * it after the type, parents it under the object found in Awake when there is one, and keeps it
 * across scene loads. Static fields exist once per closed generic type, so each T has its own
 * instance, lock and quitting flag.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T>: MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

    private static GameObject GarbageCollector;

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

	void Awake(){
		// Runs for every instance that awakes and overwrites the shared static, which stays null
		// when no object of that name exists.
		GarbageCollector = GameObject.Find ("GarbageCollector");
	}

	/// <summary>
	/// Creates the singleton.
	/// </summary>
	private void CreateSingleton() { 
		// 待機場所がないからシーン上に生成
		GameObject singleton = new GameObject ();

		_instance = singleton.AddComponent<T> ();
		singleton.name = "(singleton) " + typeof(T);
        if (GarbageCollector != null)
            singleton.transform.parent = GarbageCollector.transform;
		DontDestroyOnLoad (singleton);
	}

	/// <summary>
	/// Returns the Instance of this singleton.
	/// </summary>
	public static T Instance {
		get {
			// Once any T's OnDestroy has run, the flag stays set, and every later call gets null
			// instead of creating a new object.
			if(applicationIsQuitting) {
				return null;
			}

			lock(_lock){
				if (_instance == null) {
					// 実体を探す
					_instance = (T)FindObjectOfType (typeof(T));

					// 実体が複数あったらエラー
					Object[] objs = FindObjectsOfType (typeof(T));

					// With duplicates, the first object found is returned as is, without being
					// kept across loads.
					if (objs.Length > 1) {
						Debug.LogError ("[Singleton] Something went really wrong " +
							" - there should never be more than 1 singleton!" +
							" Reopening the scene might fix it.");
						return _instance;
					}

					// なければ、生成
					else if (_instance == null) {
						GameObject singleton = new GameObject ();
                        
                        _instance = singleton.AddComponent<T> ();
						singleton.name = "(singleton) " + typeof(T);
						
                        if (GarbageCollector != null)
                            singleton.transform.parent = GarbageCollector.transform;
                        
                        DontDestroyOnLoad (singleton);
					} 
					// あれば保持
					else {
						// An instance that was already placed in the scene is also kept alive
						// across scene loads.
						DontDestroyOnLoad (_instance.gameObject);
					}
                    
				}
                
				return _instance;
			}
		}
	}

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }
}
