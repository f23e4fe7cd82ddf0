// Stand-in for NGUI's UIProgressBar, UISlider, UIScrollView, UIGrid and UICamera.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollView : MonoBehaviour { }

public class UICamera : MonoBehaviour { }

/// <summary>
/// Lays its children out in a row of cells (NGUI's defaults: horizontal, 200 x 200).
/// </summary>
public class UIGrid : MonoBehaviour
{
    const float cellWidth = 200f;

    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.localPosition = new Vector3(cellWidth * i, 0f, child.localPosition.z);
        }
    }
}
