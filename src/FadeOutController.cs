/*
 * Each time the component is enabled, sets the attached Image to opaque black and fades its alpha
 * to 0 in about two seconds, then disables itself so that enabling it again replays the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeOutController : MonoBehaviour {

    void OnEnable()
    {
        StartCoroutine(fadeOut());
    }

    IEnumerator fadeOut()
    {
        Color col = Color.black;
        GetComponent<Image>().color = col;
        while (col.a != 0)
        {
            // MoveTowards clamps at its target, so the alpha reaches exactly 0 and the loop ends.
            col.a = Mathf.MoveTowards(col.a, 0, 0.5f * Time.deltaTime);
            GetComponent<Image>().color = col;
            yield return null;
        }

        enabled = false;
    }
}
