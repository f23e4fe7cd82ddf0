// Stand-in for NGUI's tweeners (UITweener, TweenPosition, TweenRotation, TweenScale, TweenAlpha):
// linear, played once. A tweener runs while enabled; at its end it sets the end value, disables
// itself and runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    bool mForward = true;

    void Update()
    {
        Step(Time.deltaTime);
    }

    void Step(float delta)
    {
        float amount = duration > 0f ? delta / duration : 1f;
        float end = mForward ? 1f : 0f;
        mFactor = Mathf.Clamp01(mFactor + (mForward ? amount : -amount));
        // Frame steps that add up to the duration count as the end despite float rounding.
        if (Math.Abs(mFactor - end) < 1e-4f) mFactor = end;
        OnUpdate(mFactor);

        if (mFactor == end)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    // Sets the direction and runs the tween from where it stands; the value is applied at once.
    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
        if (duration > 0f) OnUpdate(mFactor);
        else Step(0f);
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }
}

// Fades the UIWidget (UILabel, UISprite) or else the UIPanel on its own object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float alpha = from + (to - from) * factor;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = alpha;
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = alpha;
    }
}
