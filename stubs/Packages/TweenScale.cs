// Stand-in for the tween package's TweenScale component: while enabled, scales its transform toward `to`.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one, to = Vector3.one * 1.2f;
    public float duration = 1;

    float elapsed;

    void OnEnable()
    {
        elapsed = 0;
        transform.localScale = from;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        transform.localScale = from + (to - from) * t;
    }
}
