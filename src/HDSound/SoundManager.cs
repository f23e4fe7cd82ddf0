/*
 * Plays background music and sound effects by creating a fresh AudioSource copy from a template
 * source for each play. Effect and music output are switched on or off through the exposed
 * "master" parameter of two AudioMixers. Only one music copy is tracked at a time in currentBGM,
 * and starting another stops it first. One-shot sounds can report their end through a callback
 * after the clip's length, and FadeSound crossfades from one source to another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Audio;

namespace HDSound
{
    public class SoundManager : Unity_Singleton<SoundManager>
    {
        [Serializable]
        public class BGMInfo
        {
            public BGMType bgmType;
            public AudioSource bgm;
        }

        public List<BGMInfo> BGMList;
        public AudioMixer SFXMixer;
        public AudioMixer BGMMixer;
        AudioSource currentBGM;

        /// <summary>
        /// True only when the mixer's master level is exactly 0 dB; setting it switches between 0
        /// dB and -80 dB, with no levels in between.
        /// </summary>
        public bool sfxVolume
        {
            get
            {
                float volume = 0;
                SFXMixer.GetFloat("master", out volume);

                return volume == 0;
            }
            set
            {
                SFXMixer.SetFloat("master", value ? 0 : -80);
            }
        }

        public bool bgmVolume
        {
            get
            {
                float volume = 0;
                BGMMixer.GetFloat("master", out volume);

                return volume == 0;
            }
            set
            {
                BGMMixer.SetFloat("master", value ? 0 : -80);
            }
        }

        public void Start()
        {

        }

        void OnDisable()
        {

        }

        #region BGM

        public void PlayBGM(BGMType bgmType)
        {
            // An unknown type plays nothing and leaves the current music running.
            BGMInfo info = BGMList.Find((i) => (i.bgmType == bgmType));
            if (info != null)
                PlayBGM(info.bgm);
        }

        /// <summary>
        /// Stops the running music copy and starts a looping copy of source at volume 0.6, which
        /// becomes currentBGM; a null source gives null.
        /// </summary>
        public AudioSource PlayBGM(AudioSource source)
        {
            if (currentBGM != null)
                currentBGM.Stop();

            return currentBGM = PlaySound(source, true);
        }

        public void StopBGM()
        {
            if (currentBGM != null)
                currentBGM.Stop();
        }

        #endregion

        #region Sound Effect

        public AudioSource PlayEffectSound(AudioSource source, Action onEnd)
        {
            return PlaySound(source, false, 0.6f, 1, onEnd);
        }

        /// <summary>
        /// Each call plays a new copy built by AssetsManager from source's GameObject, so the
        /// template itself never plays. Returns null when source is null or no copy is made.
        /// </summary>
        private AudioSource PlaySound(AudioSource source, bool loop = false, float volume = 0.6f, float pitch = 1, Action onEnd = null)
        {
            if (source == null)
                return null;

            AudioSource newSource = AssetsManager.GetInstance().CreateGameObject<AudioSource>(source.gameObject);

            if (newSource == null)
                return null;

            newSource.volume = volume;
            newSource.pitch = pitch;
            newSource.loop = loop;
            newSource.Play();

            StartCoroutine(CallPlaySoundFinish(newSource, onEnd));

            return newSource;
        }

        /// <summary>
        /// Looping sounds never call onEnd. For other sounds the wait is clip.length in scaled
        /// time, so a timeScale of 0 holds the callback back.
        /// </summary>
        IEnumerator CallPlaySoundFinish(AudioSource playSource, Action onEnd)
        {
            if (playSource == null)
                yield break;

            if (playSource.loop)
                yield break;

            yield return new WaitForSeconds(playSource.clip.length);

            if (onEnd != null)
                onEnd();
        }

        public void StopEffectSound(AudioSource source)
        {
            if(source != null)
                source.Stop();
        }
        #endregion

        #region Fade

        /// <summary>
        /// When both times are zero or less, swaps at once. Otherwise fades the old source linearly
        /// to silence over fadeOutTime, stops it and restores its volume for later use. It then
        /// waits startDelayTime and fades a new copy of newSound from 0 up to newSound's own volume
        /// over fadeInTime; with fadeInTime 2, the copy is at half volume one second in. onEnd
        /// receives the new copy.
        /// </summary>
        IEnumerator FadeSound(float fadeOutTime, float fadeInTime, float startDelayTime, bool loop, AudioSource oldSound, AudioSource newSound, Action<AudioSource> onEnd)
        {
            if (oldSound == null || newSound == null)
            {
                yield break;
            }

            if (fadeOutTime <= 0 && fadeInTime <= 0)
            {
                oldSound.Stop();

                AudioSource sound = PlaySound(newSound, loop);

                if (onEnd != null)
                {
                    onEnd(sound);
                }
                yield break;
            }

            // 어떤 이유로 false 이면 즉시 넘어감.
            if (oldSound.isPlaying)
            {
                float timer = 0f;
                float originalVolume = oldSound.volume;
                while (timer < fadeOutTime)
                {
                    yield return null;

                    timer += Time.deltaTime;
                    float volumeRate = Mathf.Max(0, 1 - (timer / fadeOutTime));
                    oldSound.volume = originalVolume * volumeRate;
                }
                oldSound.Stop();

                // 볼륨을 원복한다
                oldSound.volume = originalVolume;
            }
            else
            {
                // When the old source is already silent, only one frame passes instead of a fade.
                yield return null;
            }

            // 새 사운드 재생
            if (newSound != null)
            {
                yield return new WaitForSeconds(startDelayTime);

                float originalVolume = newSound.volume;

                AudioSource sound = PlaySound(newSound, loop, 0);

                float timer = 0f;

                sound.volume = 0f;
                sound.Play();

                while (timer < fadeInTime)
                {
                    yield return null;

                    timer += Time.deltaTime;
                    float volumeRate = Mathf.Min(1, timer / fadeInTime);
                    sound.volume = originalVolume * volumeRate;
                }
                sound.volume = originalVolume;

                if (onEnd != null)
                {
                    onEnd(sound);
                }
            }

        }
        #endregion
    }
}
