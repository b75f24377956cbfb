/*
 * Plays the splash sequence once when the scene starts. After 1 s it turns on the black-to-clear
 * fade, the scale tween and the particles. After 5 more seconds it turns on the fade-in and hides
 * the particles, and 2 s later it loads MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class splash : MonoBehaviour {

    public FadeOutController fadeOut;
    public FadeInController fadeIn;
    public TweenScale scaler;
    public GameObject particles;

    void Start()
    {
        StartCoroutine(SetSplash());
    }

    IEnumerator SetSplash()
    {
        yield return new WaitForSeconds(1);
        fadeOut.enabled = true;
        scaler.enabled = true;
        particles.SetActive(true);
        yield return new WaitForSeconds(5);
        // The fade-in reaches full alpha in about 0.67 s, well inside the 2 s wait before the
        // scene load.
        fadeIn.enabled = true;
        particles.SetActive(false);
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("MainMenu");
    }
}
