// Stand-in for NGUI's UIPanel and UIDrawCall.Clipping: panel values only, nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    public int startingRenderQueue = 3000;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
}

public class UIDrawCall
{
    public enum Clipping { None = 0, SoftClip = 3 }
}
