// Stand-in for the Unity engine (UnityEngine): built-in components and assets with placeholder content
// (no sound, particles or art): AudioSource, AudioClip, AudioListener, AudioMixer, ParticleSystem, Animator,
// Font, TextAsset.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }

    // Plays nothing; it is playing from Play until the clip's length has passed (or Stop), or for ever when looping.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;
        double m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || IsNull(m_Clip))
                    return false;
                return m_Loop || (Time.s_Time - m_StartTime) * System.Math.Abs(m_Pitch) < m_Clip.length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.s_Time;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    // It is playing from Play for duration seconds (for ever when looping), or until Stop.
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        bool m_Playing;
        double m_StartTime;

        public bool isPlaying { get { return m_Playing && (loop || Time.s_Time - m_StartTime < duration); } }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.s_Time;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    // One state of the given length; its time starts on enable and advances each frame while active.
    public sealed class Animator : Behaviour
    {
        public float length = 1f;
        float m_Time;

        void OnEnable()
        {
            m_Time = 0f;
        }

        void Update()
        {
            m_Time += Time.deltaTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_Time / length);
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
    }

    public sealed class Font : Object
    {
        internal Font()
        {
        }
    }

    public sealed class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}

namespace UnityEngine.Audio
{
    // Keeps the values set per parameter name.
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        internal AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Values.TryGetValue(name, out value);
        }
    }
}
