using UnityEngine;

[AddComponentMenu("")]
public class EffectBase : MonoBehaviour {
    public enum EffectType {
        EffectParticle,
        EffectAnimator,
    }
    public bool autoDestory = false;
    public bool onEnvent; //播放效果的时候，空间会不会有相应的事件
    public float delayTime = 0.0f;
    [HideInInspector]
    public float duration = 0.0f;

    /// <summary>
    /// Starts as EffectParticle; only subclasses can change it, since it is protected.
    /// </summary>
    protected EffectType effectType = EffectType.EffectParticle;
   
    //播放的时候是否有延迟播放的效果
    public void Play() {
        // When onEnvent is false, OnPlay is handed to Util.FuncAfterCallBack with delayTime; when
        // true, OnPlay runs at once and delayTime is ignored.
        if (!onEnvent) {
            Util.FuncAfterCallBack(this, delayTime, this.OnPlay);
        }
        else {
            OnPlay();
        }
    }

    //停止播放
    public void Stop() {
        // No delay here, unlike Play.
        this.OnStop();
    }

    //重写这个方法来增加自己的播放效果
    protected virtual void OnPlay()
    {
    }
    
    //如果有必要可以增加关闭效果相应的代码
    protected virtual void OnStop () {
    }
}
