/*
 * Bridges the game to Android. It asks a Java class to register for a push token and receives that
 * token back through GcmTokenCallback. It also loads the device locale to store its country code.
 * Both results are written into DataManager's public fields.
 */
using SA.Common.Pattern;
using UnityEngine;

namespace DraleRia
{
    public class NativeManager : MonoBehaviour
    {
        static string gcmClassName = "com.honeydew.tapraid.gcm";

        static string PathClassName = "com.honeydew.tapraid.hdpath";
        static readonly string BackupPath = "/mnt/sdcard/Android/data/com.honeydew.tapraid/files";

        static NativeManager _instance;

        /// <summary>
        /// Returns an existing instance found in the scene, or creates one on a new GameObject that
        /// is kept across scene loads.
        /// </summary>
        public static NativeManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<NativeManager>();

                    if (_instance == null)
                    {
                        GameObject go = new GameObject("NativeManager");
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<NativeManager>();
                    }
                }

                return _instance;
            }
        }

        // For GCM call with Unity
        public void GCMInit()
        {
            // The Java object is created from the class name, asked to run registToken, and
            // disposed when the using block ends.
            using (AndroidJavaObject unityActivity = new AndroidJavaObject(gcmClassName))
            {
                unityActivity.Call("registToken");
            }
        }

        public void Start()
        {
        }

        // For GCM callback with Java
        public void GcmTokenCallback(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                DataManager.GetInstance().mPushToken = token;
            }
        }

        /// <summary>
        /// Subscribes before the load so the locale event is caught. LocaleInfoLoaded then
        /// unsubscribes, which makes each call a one-shot.
        /// </summary>
        public void GetCountryCode()
        {
            AndroidNativeUtility.LocaleInfoLoaded += LocaleInfoLoaded;

            AndroidNativeUtility.Instance.LoadLocaleInfo();
        }

        void LocaleInfoLoaded(AN_Locale locale)
        {
            DataManager.GetInstance().mCountryCodeString = locale.CountryCode;

            AndroidNativeUtility.LocaleInfoLoaded -= LocaleInfoLoaded;
        }

    }
}
