// Replacement of NGUI: tweens the local position.
using UnityEngine;

/// <summary>
/// Sample lerps localPosition from from to to.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void Sample(float f)
    {
        value = from + (to - from) * f;
    }
}
