// Stand-in for the iTween library: only ScaleFrom, which the tile effect calls.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from, to;
    private float time, elapsed;

    // Sets target's scale to scale at once; it goes back to what it was over time seconds of frames.
    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = scale;
        tween.to = target.transform.localScale;
        tween.time = time;
        target.transform.localScale = scale;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        // Linear here; iTween eases by default (easeOutExpo).
        var t = elapsed < time ? elapsed / time : 1;
        transform.localScale = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
        enabled = t < 1;
    }
}
