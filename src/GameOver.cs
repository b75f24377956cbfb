/*
 * Holds a public GameController reference and defines no behavior of its own.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameOver : MonoBehaviour {
    public GameController GameC;
}
