/*
 * Keeps one persistent instance: the first Awake claims the static field and survives scene loads,
 * while later copies destroy their own GameObject.
 */
using UnityEngine;

public class testing_gameCnotroller : MonoBehaviour
{
    public static testing_gameCnotroller instance = null;

    int level = 3;

    void Awake ()
    {
        if (instance == null)	
        {
            instance = this;
            print("instance");
        }
        else if (instance != this)
        {
            print("deleted");
            Destroy(gameObject);
            // Returning here skips DontDestroyOnLoad for the copy being destroyed.
            return;
        }

        DontDestroyOnLoad (gameObject);
    }

    public void printThis(string name)
    {
        Debug.Log("printThis" + name);
    }
}
