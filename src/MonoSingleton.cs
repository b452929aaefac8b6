using UnityEngine;

/// <summary>
/// The one instance of T: the scene's, else a new object with T added. It survives scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance()
    {
        if (instance == null) {
            instance = FindObjectOfType<T>();
            if (instance == null) {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }
}
