/*
 * Runs a toast that appears through PopupBase's Toast animation, drifts upward while it lives,
 * then fades out and destroys itself. InitializePopup wires the tween, panel and background
 * references itself, and UpdatePopup advances one timer that drives both the motion and the fade.
 */
using HDDefine;
using HDPopup;
using HDTextLanguage;
using UnityEngine;

public class ToastPopup : PopupBase
{
    public UILabel TextLabel = null;
    /// <summary>
    /// Grows by Time.fixedDeltaTime on each UpdatePopup call; 1.0 starts the fade and 1.3 ends it.
    /// </summary>
    private float DeleteTime = 0f;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;// 관리할 게임 오브젝트 설정 

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = GetComponentInChildren<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        // Needs a child named "BackgroundPanel"; without one FindChild returns null and this line
        // throws.
        BackgroundObject = transform.FindChild("BackgroundPanel").gameObject;

        SetAppearAnimationType(PopupAnimationType.Toast);
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        DeleteTime += Time.fixedDeltaTime;

        transform.localPosition = new UnityEngine.Vector3(transform.localPosition.x, transform.localPosition.y + 40.0f * Time.fixedDeltaTime, transform.localPosition.z);

        // Keeps the text in step with the background: at full background alpha 0.733 the text is
        // 1, and since it is read before the fade step below, it trails that step by one call.
        TextLabel.alpha = BackgroudnSprite.alpha / 0.733f;

        if (DeleteTime >= 1.0f)
        {
            // At DeleteTime 1.15, t is 0.5, the background drops to 0.3665 and the text follows at
            // 0.5; once t reaches 1 both are zeroed and the toast is destroyed.
            float t = ((DeleteTime - 1.0f) / 0.3f);

            BackgroudnSprite.alpha = 0.733f - 0.733f * t;

            if (t >= 1.0f)
            {
                BackgroudnSprite.alpha = 0f;
                TextLabel.alpha = 0f;
                Destroy(gameObject);
            }
        }

    }

    protected override void LateUpdatePopup()
    {
    }
}
