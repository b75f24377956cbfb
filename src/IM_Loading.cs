using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: loads the named scene.
/// </summary>
public class IM_Loading : MonoBehaviour
{
    public void levelName(string name)
    {
        // Opened from the pause menu at timeScale 0: the next scene runs at normal speed.
        Time.timeScale = 1;
        SceneManager.LoadScene(name);
    }
}
