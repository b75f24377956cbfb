using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: loads the named scene.
/// </summary>
public class IM_Loading : MonoBehaviour
{
    public void levelName(string name)
    {
        SceneManager.LoadScene(name);
    }
}
