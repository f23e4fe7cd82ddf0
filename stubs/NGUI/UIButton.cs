// Stand-in for NGUI's UIButton and EventDelegate: a click runs the button's onClick list, each entry
// a target object and the name of a method without parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string mNormalSprite;

    // The sprite shown while the button is idle; the button's own UISprite takes it at once.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public virtual void OnClick()
    {
        if (enabled && gameObject.activeInHierarchy)
            EventDelegate.Execute(onClick);
    }

    public virtual void OnPress(bool isPressed) { }
}

[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null) del.Invoke();
        }
    }

    // Calls methodName on the first component of the target's object that has it, as a script
    // message (an exception is logged and kept in EngineHost.Errors).
    void Invoke()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        foreach (MonoBehaviour component in target.gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = Lifecycle.FindMethod(component.GetType(), methodName, 0);
            if (method != null)
            {
                Lifecycle.Invoke(method, component, null);
                return;
            }
        }
    }
}
