/*
 * Base class for NGUI-tweened popups, in which Unity's Awake, Start, Update, LateUpdate, OnEnable
 * and OnDisable forward to virtual hooks that subclasses override. ePopupAniType picks which tween
 * moves the popup in and out. PopupAnimationTypeSetting sets each type's start position, tween
 * ends and duration. The open animation starts in the first LateUpdate after m_bSettingComplete
 * becomes true, and OpenCeremony waits out its duration before re-enabling touch in PopupManager.
 * ClosePopup plays the tweens in reverse, waits the same time and asks PopupManager to delete
 * m_MeObject, while KeepAndDeletePopup waits and only raises a flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HDTextLanguage;
using System.Collections;
using HDDefine;
using HDPopup;

namespace HDPopup
{ 
    // 팝업창에 들어가는 것들
    public class PopupBase : MonoBehaviour
    {
        /// <summary>
        /// Chooses the tween or tweens used by AnimationPlay, AnimationPlayTime, OpenCeremony and
        /// PopupAnimationTypeSetting. An unlisted value plays nothing and waits zero seconds.
        /// </summary>
        public PopupAnimationType ePopupAniType;

        public PopupType ePopupType;


        public TweenPosition m_TweenPosition;
        public TweenRotation m_TweenRotation;
        public TweenScale m_TweenScale;

        //뒷배경
        public TweenAlpha m_TweenAlpha;

        public UIPanel m_Panel;

        /// <summary>
        /// This is the object handed to PopupManager.DeletePopup on close. Subclasses set it to
        /// their own gameObject in InitializePopup, and closing with it unset passes null.
        /// </summary>
        public GameObject m_MeObject;
        public GameObject BackgroundObject;
        public UISprite BackgroudnSprite;

        /// <summary>
        /// m_bShowInit records that the open animation has started, so LateUpdate plays it only
        /// once. m_bSettingComplete must be set true by some caller before it plays at all.
        /// </summary>
        public bool m_bShowInit;
        public bool m_bSettingComplete;
        /// <summary>
        /// m_bDeletePossibleFlag is set true after a close animation has waited out its duration,
        /// by ClosePopup or KeepAndDeletePopup(true). KeepAndDeletePopup(false) sets
        /// m_bKeepCompleteFlag instead, and nothing here resets either flag.
        /// </summary>
        public bool m_bDeletePossibleFlag = false;
        public bool m_bKeepCompleteFlag = false;

        public int PopupCreateNumber;

        //---------------------------------------------------------------------
        protected virtual void UpdatePopup()
        { }

        protected virtual void LateUpdatePopup()
        { }

        protected virtual void InitializePopup()
        { }

        protected virtual void EnablePopup()
        { }

        protected virtual void DisablePopup()
        { }

        protected virtual void StartPopup()
        { }
        //---------------------------------------------------------------------

        protected virtual void CreateInit()
        {
            
        }

        //----------------------------------------------
        void Awake()
        {
            // Awake runs before OnEnable and Start, so the tween and panel references gathered in
            // InitializePopup exist before any other hook or animation uses them.
            InitializePopup();
        }

        //----------------------------------------------
        void Start()
        {
            StartPopup();
        }

        void LateUpdate()
        {
            // This check runs every frame, but m_bShowInit flips on the first match, so the open
            // tween and OpenCeremony start exactly once per component.
            if (m_bShowInit == false && m_bSettingComplete == true)
            {
                AnimationPlay(true);
                m_bShowInit = true;

                StartCoroutine(OpenCeremony());
            }

            LateUpdatePopup();
        }

        //----------------------------------------------
        void Update()
        {
            UpdatePopup();
        }

        //----------------------------------------------
        void OnEnable()
        {
            EnablePopup();
        }

        //----------------------------------------------
        void OnDisable()
        {
            DisablePopup();
        }
     

        public void SetAppearAnimationType(PopupAnimationType type)
        {
            ePopupAniType = type;
        }

        /// <summary>
        /// The background fade is requested at once, because DeletePossible runs synchronously up
        /// to its first yield. The popup object is deleted only after the reverse tween's duration.
        /// </summary>
        public void ClosePopup()
        {
            AnimationPlay(false);
            StartCoroutine(DeletePossible());
        }
        
        /// <summary>
        /// Unlike ClosePopup, it neither fades the background nor deletes anything. After the
        /// duration it only raises m_bDeletePossibleFlag when isDelete is true, or
        /// m_bKeepCompleteFlag when it is false, and leaves the object in place.
        /// </summary>
        public void KeepAndDeletePopup(bool isDelete = true)
        {
            AnimationPlay(false);

            if(isDelete)
                StartCoroutine(DeleteAfterPopup());
            else
                StartCoroutine(KeepAfterPopup());
        }

        IEnumerator DeletePossible()
        {
            Unity_Singleton<PopupManager>.GetInstance().DeleteBackgroundAnimation();

            float time = 0;
            // The timer adds each frame's time, so the wait lasts the tween's duration at any frame
            // rate.
            while (time < AnimationPlayTime())
            {
                time += Time.deltaTime;
                yield return null;
            }

            // With Scale2 and a 0.3 s duration at 60 fps, the loop yields about 18 frames before
            // reaching this point.
            m_bDeletePossibleFlag = true;
            
            Unity_Singleton<PopupManager>.GetInstance().DeletePopup(m_MeObject);
        }

        IEnumerator DeleteAfterPopup()
        {
            float time = 0;
            while (time < AnimationPlayTime())
            {
                time += Time.deltaTime;
                yield return null;
            }

            m_bDeletePossibleFlag = true;
        }

        IEnumerator KeepAfterPopup()
        {
            float time = 0;
            while (time < AnimationPlayTime())
            {
                time += Time.deltaTime;
                yield return null;
            }

            m_bKeepCompleteFlag = true;
        }

        /// <summary>
        /// Each case waits on the same tween whose duration AnimationPlayTime reports. For an
        /// unlisted type the switch ends at once, and touch is re-enabled in the same frame that
        /// the open starts.
        /// </summary>
        IEnumerator OpenCeremony()
        {
            float time = 0;

            switch (ePopupAniType)
            { 
                case PopupAnimationType.UpDown:
                    {
                        while (time < m_TweenPosition.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }
                    }
                    break;

                case PopupAnimationType.DownUp:
                    {
                        while (time < m_TweenPosition.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                    }
                    break;

                case PopupAnimationType.Scale1:
                    {
                        while (time < m_TweenScale.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                    }
                        break;
                case PopupAnimationType.Scale2:
                    {
                        while (time < m_TweenScale.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                    }
                    break;
				
				case PopupAnimationType.Left:
                    {
                        while (time < m_TweenPosition.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                    }
                    break;

                case PopupAnimationType.Toast:
                    {
                        while (time < m_TweenAlpha.duration)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                    }
                    break;
            }

            // The class lifts PopupManager's touch block only here, after the opening wait. A
            // popup whose m_bSettingComplete never becomes true never clears it from this class.
            Unity_Singleton<PopupManager>.GetInstance().PopupUseTouchImpossible = false;
        }

        /// <summary>
        /// Scale2 plays both the scale and the alpha tweens, but its wait uses only the scale
        /// duration; PopupAnimationTypeSetting gives both 0.3 s, so they match after that call.
        /// Unlisted types return 0, which makes every wait loop exit without yielding.
        /// </summary>
        float AnimationPlayTime()
        {
            switch (ePopupAniType)
            {
                case PopupAnimationType.UpDown:
                    {
                       return m_TweenPosition.duration;
                    }
                    

                case PopupAnimationType.DownUp:
                    {
                        return m_TweenPosition.duration;
                    }

                case PopupAnimationType.Scale1:
                    {
                        return m_TweenScale.duration;
                    }

                case PopupAnimationType.Scale2:
                    {
                        return m_TweenScale.duration;
                    }
				
				case PopupAnimationType.Left:
                    {
                        return m_TweenPosition.duration;
                    }

                case PopupAnimationType.Toast:
                    {
                        return m_TweenAlpha.duration;
                    }

                default:
                    return 0;
            }
        }

        /// <summary>
        /// 실제로 생성하고 닫을 때 동작하는 함수
        /// </summary>
        /// <param name="forward"></param>
        void AnimationPlay(bool forward)
        {
            // forward true runs the tweens from their from value toward their to value for
            // opening, and false runs them back for closing. Scale2 needs m_TweenAlpha as well as
            // m_TweenScale, or it throws on null.
            switch (ePopupAniType)
            {
                case PopupAnimationType.UpDown:
                    {
                        m_TweenPosition.Play(forward);
                    }
                    break;

                case PopupAnimationType.DownUp:
                    {
                        m_TweenPosition.Play(forward);
                    }
                    break;

                case PopupAnimationType.Scale1:
                    {
                        m_TweenScale.Play(forward);
                    }
                    break;

                case PopupAnimationType.Scale2:
                    {
                        m_TweenScale.Play(forward);
                        m_TweenAlpha.Play(forward);
                    }
                    break;
				
				case PopupAnimationType.Left:
                    {
                        m_TweenPosition.Play(forward);
                    }
                    break;

                case PopupAnimationType.Toast:
                    {
                        m_TweenAlpha.Play(forward);
                    }
                    break;
            }
        }

        /// <summary>
        /// 애니메이션 타입에 따른 초기포지션 혹은 enter-exit값 설정
        /// </summary>
        public void PopupAnimationTypeSetting()
        {
            // UpDown starts the transform at y 800 and tweens from 0 to -800 over 0.3 s, and Left
            // does the same along x with 720. DownUp sets positions but keeps the tween's existing
            // duration, and Toast fades to 0.733 alpha rather than 1. Set ePopupAniType before
            // calling this, since the switch reads it.
            switch (ePopupAniType)
            {
                case PopupAnimationType.UpDown:
                    {
                        transform.localPosition = new Vector3(0, 800, 0);
                        m_TweenPosition.from = new Vector3(0, 0, 0);
                        m_TweenPosition.to = new Vector3(0, -800, 0);
                        m_TweenPosition.duration = 0.3f;
                    }
                    break;

                case PopupAnimationType.DownUp:
                    {
                        transform.localPosition = new Vector3(0, -800, 0);
                        m_TweenPosition.from = new Vector3(0, 0, 0);
                        m_TweenPosition.to = new Vector3(0, 800, 0);
                    }
                    break;

                case PopupAnimationType.Scale1:
                    {
                        transform.localPosition = new Vector3(0, 0, 0);
                        m_TweenScale.from = new Vector3(0, 0, 0);
                        m_TweenScale.to = new Vector3(1, 1, 1);
                        m_TweenScale.duration = 0.3f;
                    }
                    break;

                case PopupAnimationType.Scale2:
                    {
                        transform.localPosition = new Vector3(0, 0, 0);
                        m_TweenScale.from = new Vector3(0, 0, 0);
                        m_TweenScale.to = new Vector3(1, 1, 1);
                        m_TweenScale.duration = 0.3f;

                        m_TweenAlpha.from = 0.0f;
                        m_TweenAlpha.to = 1.0f;
                        m_TweenAlpha.duration = 0.3f;
                    }
                    break;
					
				case PopupAnimationType.Left:
                    {
                        transform.localPosition = new Vector3(720, 0, 0);
                        m_TweenPosition.from = new Vector3(0, 0, 0);
                        m_TweenPosition.to = new Vector3(-720, 0, 0);
                        m_TweenPosition.duration = 0.3f;
                    }
                    break;

                case PopupAnimationType.Toast:
                    {
                        transform.localPosition = new Vector3(0, 0, 0);

                        m_TweenAlpha.from = 0.0f;
                        m_TweenAlpha.to = 0.733f;
                        m_TweenAlpha.duration = 0.3f;
                    }
                    break;
            }
        }

        public void CreateInitialize()
        {
            // CreateInit is empty in the base, so this public wrapper lets outside code run a
            // subclass's override.
            CreateInit();
        }
    }
}
