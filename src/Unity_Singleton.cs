/*
 * Gives a MonoBehaviour type one shared instance. GetInstance returns the cached instance, or else
 * finds one in the scene, or else creates one on a new GameObject that survives scene loads and is
 * named "(Singleton)" plus the type name. Awake runs the Initialize hook, which subclasses
 * override.
 */
using UnityEngine;

public class Unity_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    private static T instance;
    public static T GetInstance()
    {
        if (instance == null)
        {
            instance = GameObject.FindObjectOfType<T>();
            if (instance == null)
            {
                var instanceContainer = new GameObject();
                DontDestroyOnLoad(instanceContainer);
                instance = instanceContainer.AddComponent<T>();
                instance.name = "(Singleton)" + typeof(T).ToString();
            }
        }

        return instance;
    }

    void Awake()
    {
        Initialize();
    }

    public static void SingletonDestroy()
    {
        GameObject.Destroy(instance.gameObject);
    }

    protected virtual void Initialize()
    { }
}
