/*
 * Each time the component is enabled, fades the attached Image's alpha from 0 up to 1 in about two
 * thirds of a second, then disables itself so that enabling it again replays the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeInController : MonoBehaviour {
    void OnEnable()
    {
        StartCoroutine(fadeIn());
    }

    IEnumerator fadeIn()
    {
        Color col = GetComponent<Image>().color;
        col.a = 0;
        GetComponent<Image>().color = col;
        while (col.a != 1)
        {
            // MoveTowards never overshoots its target, so the alpha lands exactly on 1 and the
            // loop ends.
            col.a = Mathf.MoveTowards(col.a, 1, 1.5f * Time.deltaTime);
            GetComponent<Image>().color = col;
            yield return null;
        }

        enabled = false;
    }
}
