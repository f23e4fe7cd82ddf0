using UnityEngine;

/// <summary>
/// The game's NGUI button. While pressed it shrinks to 0.9x when buttonPressToScale is on, and
/// returns to its size on release.
/// </summary>
public class HDButton : UIButton
{
    public bool buttonPressToScale = true;

    private bool isScaled = false;
    private Vector3 defaultScale;

    public override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (isPressed)
        {
            if (buttonPressToScale && isEnabled && !isScaled)
            {
                defaultScale = transform.localScale;
                transform.localScale = defaultScale * 0.9f;
                isScaled = true;
            }
        }
        else if (isScaled)
        {
            // Restores even if the click has disabled the button meanwhile.
            transform.localScale = defaultScale;
            isScaled = false;
        }
    }
}
