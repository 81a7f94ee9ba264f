// Replacement of the LeanTween tweening library: only rotate, which turns an object to the
// target angles over the given seconds, frame by frame.
using UnityEngine;

public static class LeanTween
{
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = gameObject.AddComponent<LTDescr>();
        tween.from = gameObject.transform.rotation.eulerAngles;
        tween.to = to;
        tween.time = time;
        return tween;
    }
}

/// <summary>One running tween; it removes itself when done.</summary>
public class LTDescr : MonoBehaviour
{
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    private float passed;

    void Update()
    {
        passed += Time.deltaTime;
        float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        transform.rotation = Quaternion.Euler(Vector3.Lerp(from, to, t));
        if (t >= 1f) Destroy(this);
    }
}
