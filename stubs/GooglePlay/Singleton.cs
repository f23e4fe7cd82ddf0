// Stand-in for Android Native Plugin's SA.Common.Pattern.Singleton<T>: one kept component per type,
// created on first use. A subclass's own Instance (GooglePlayManager.Instance) is this same instance.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's == null: an instance dropped with its world counts as gone.
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
