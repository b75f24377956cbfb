using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Store buttons: the click sound and the way into the mission.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ButtonClickActions : MonoBehaviour
{
    public AudioClip clickSound;

    public void click()
    {
        GetComponent<AudioSource>().PlayOneShot(clickSound);
    }

    public void PlaGame()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
