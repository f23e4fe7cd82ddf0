using UnityEngine;

/// <summary>
/// Turns off panel clipping on every frame.
/// </summary>
public class ScrollViewHelper : MonoBehaviour
{
    public UIPanel panel;
    private UIScrollView scrollView;

    // Use this for initialization
    void Awake()
    {
        scrollView = GetComponent<UIScrollView>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        panel.clipping = UIDrawCall.Clipping.None; 
    }
}
