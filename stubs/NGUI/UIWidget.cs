// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite): the values the game sets and reads.
// Art is a placeholder, so nothing is drawn; a sprite is its name.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public int width = 100;
    public int height = 100;

    public Vector2 localSize { get { return new Vector2(width, height); } }

    // The placeholder art has no pixel size of its own, so the widget keeps its size.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public Font trueTypeFont;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;

    public bool isValid { get { return !string.IsNullOrEmpty(spriteName); } }
}
