using UnityEngine;

/// <summary>
/// Base for scene-wide scripts: Instance is the scene's object of type T, found on first use.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance (e.g. after a scene load) compares equal to null, so it is found again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
