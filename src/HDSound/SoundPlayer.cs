/*
 * When the object is enabled and playType is OnEnable, plays the inspector-assigned AudioSource
 * through the shared SoundManager. The clip goes out as background music when BGM is set and as a
 * sound effect otherwise. The AudioSource that SoundManager returns is stored in playSource.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace HDSound
{
    public class SoundPlayer : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerClickHandler
    {
        public enum PlayType
        {
            OnEnable,
            OnPress,
            OnRelease,
            OnClick,
            OnEvent
        }

        public AudioSource source;
        public PlayType playType;
        public float startDelay;

        public bool BGM;

        private AudioSource playSource;

        void OnEnable()
        {
            if( playType == PlayType.OnEnable )
            {
                // Each time the object is enabled again the sound replays and playSource is
                // replaced with the newly returned source.
                if (BGM)
                {
                    playSource = Unity_Singleton<SoundManager>.GetInstance().PlayBGM(source);
                }
                else
                {
                    playSource = Unity_Singleton<SoundManager>.GetInstance().PlayEffectSound(source, null);
                }
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }


        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void EventPlay()
        {
        }
    }
}
