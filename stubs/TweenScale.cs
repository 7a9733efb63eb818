// Stand-in for the tween asset's TweenScale: once enabled, scales its object from `from` to `to`
// over `duration` seconds.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);
    public float duration = 1f;
    float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = Vector3.Lerp(from, to, elapsed / duration);
    }
}
