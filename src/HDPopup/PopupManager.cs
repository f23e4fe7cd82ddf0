/*
 * Keeps a stack of modal popups and a separate set of toast messages under one NGUI parent, giving
 * each new panel a higher render queue and depth than the one before it. CreatePopup and
 * CreateTextPopup instantiate a prefab from Resources and fade in a shared background when the
 * stack is empty. They then either register the popup at once, or first close or hide the current
 * top popup through coroutines that wait on PopupBase flags. PopupUseTouchImpossible works as a
 * lock from creation until AddPopupObject or DeletePopup runs, so a second request made in between
 * returns nothing. PopupSetting must run first, because it finds the parent, background and touch
 * blocker in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HDDefine;

namespace HDPopup
{
    #region PopupManager

    public class PopupManager : Unity_Singleton<PopupManager>
    {
        /// <summary>
        /// Maps a PopupType to the Resources path of its prefab; entries are filled in the
        /// inspector through loadPrefabs.
        /// </summary>
        [Serializable]
        public class PopupPrefabInfo
        {
            public PopupType popupType;
            public string prefabPath;
        }

        /// <summary>
        /// Searched by CreatePopup with List.Find, so when several entries share a type, the first
        /// one wins.
        /// </summary>
        public List<PopupPrefabInfo> loadPrefabs;
        public GameObject PopupParent;
        public UISprite Bakcground;

        /// <summary>
        /// Render queue for the next popup panel. It starts at 3501 and moves by 50 for each popup
        /// added or removed, so the first popup gets 3501 and the second 3551.
        /// </summary>
        public int PanelDepth = 3501;
        public int PopupCreateTotalNumber = 0;
        /// <summary>
        /// UIPanel depth for the next popup. It starts at 15 and moves by 3 in step with
        /// PanelDepth, giving 15, 18 and 21 for the first three popups.
        /// </summary>
        public int PopupCreateTotalPanelDepthNumber = 15;

        /// <summary>
        /// Render queue for the next toast, kept above the popup range; it steps by 2 and wraps
        /// back to 4001 once it reaches 4050.
        /// </summary>
        public int ToastPanelDepth = 4001;
        public int ToastCreateTotalPanelDepthNumber = 55;

        public GameObject TouchBlockingObject;

        /// <summary>
        /// Open popups in creation order. The last entry is treated as the top popup by the
        /// PrevDelete and Push paths, by DeletePopup and by the back key.
        /// </summary>
        private List<GameObject> PopupList = null;
        private List<GameObject> ToastPopupList = null;

        /// <summary>
        /// Set while a popup is being created and cleared only by AddPopupObject or DeletePopup.
        /// While it is set, CreatePopup returns null and CreateTextPopup does nothing.
        /// </summary>
        public bool PopupUseTouchImpossible;

        void Awake()
        {
            // The lists are built before PopupReset runs, because PopupReset clears PopupList and
            // would throw on a null list.
            PopupList = new List<GameObject>();
            ToastPopupList = new List<GameObject>();

            PopupReset();
        }

        void Start()
        {

        }

        /// <summary>
        /// Puts the popup counters back to their start values and forgets the listed popups without
        /// destroying them; the toast counters and the lock flag are left as they are.
        /// </summary>
        public void PopupReset()
        {
            PopupCreateTotalNumber = 0;

            PopupCreateTotalPanelDepthNumber = 15;
            PanelDepth = 3501;

            PopupList.Clear();
        }

        /// <summary>
        /// Looks up scene objects by name. The create and delete paths use TouchBlockingObject and
        /// Bakcground, so this must run first in each scene. The background starts fully
        /// transparent and touch blocking starts off.
        /// </summary>
        public void PopupSetting()
        {
            PopupParent = GameObject.Find("PopupParent");
            TouchBlockingObject = GameObject.Find("TouchBlocking");
            Bakcground = GameObject.Find("PopupBackground").GetComponent<UISprite>();
            Bakcground.alpha = 0;

            TouchBlockingObject.SetActive(false);
        }

        /// <summary>
        /// Returns component T of the new popup, or default(T) when nothing was created because of
        /// the lock or an unknown type.
        /// </summary>
        public T CreatePopup<T>(PopupType type, PopupAddType AddType = PopupAddType.Overlap)
        {
            GameObject createPopup = CreatePopup(type, AddType);
            return createPopup == null ? default(T) : createPopup.GetComponent<T>();
        }

        public GameObject CreatePopup(PopupType type, PopupAddType AddType = PopupAddType.Overlap)
        {
            // 팝업 중복 클릭 방지
            if (PopupUseTouchImpossible == true)
                return null;
            
            // 팝업 리스트를 검색하여 원하는 정보 얻기
            PopupManager.PopupPrefabInfo info = loadPrefabs.Find((i) => (i.popupType == type));

            // Returning here, before the lock is set, keeps an unknown type from blocking later
            // popups.
            if (info == null)
                return null;

            PopupUseTouchImpossible = true;
            // Only the first popup fades the background in; popups opened above it reuse the
            // background.
            if(PopupList.Count == 0)
                StartCoroutine(BackgroundAction(true)); // 백그라운드 보이기

            // The type is stamped on the popup's PopupBase right away, even when AddPopupObject is
            // later deferred to a coroutine.
            GameObject createObject = Instantiate(Resources.Load(info.prefabPath), new Vector3(0, 0, 800), transform.rotation) as GameObject;  //프리팹 생성            
            createObject.GetComponent<PopupBase>().ePopupType = type;

            switch(AddType)
            {
                case PopupAddType.Overlap:
                    {
                        AddPopupObject(createObject);
                    }
                    break;
                // PrevDelete replaces the top popup: the new one is added only after the old one
                // reports that it can be deleted. Until then the returned object is not in
                // PopupList and the lock stays set.
                case PopupAddType.PrevDelete:
                    {
                        if (PopupList.Count == 0)
                            AddPopupObject(createObject);
                        else
                            StartCoroutine(DeleteAfterCreatePopup(PopupList[PopupList.Count - 1], createObject));
                    }
                    break;
                // Push leaves the top popup in the list and waits until it reports that it is
                // kept, then adds the new popup above it.
                case PopupAddType.Push:
                    {
                        if (PopupList.Count == 0)
                            AddPopupObject(createObject);
                        else
                            StartCoroutine(KeepAfterCreatePopup(PopupList[PopupList.Count - 1], createObject));
                    }
                    break;
            }

            // Blocking is switched on for every created popup and switched off only when
            // DeletePopup empties the list.
            TouchBlockingObject.SetActive(true);
            return createObject;
        }

        #region 팝업 관련 함수들        
        /// <summary>
        /// Fades the shared background over 0.25 s of real time, so the fade also runs while
        /// Time.timeScale is 0. On a fade in, alpha rises linearly to 0.7 (0.35 after 0.125 s); on
        /// a fade out it falls from 0.7. The loop exits on the first frame at or past 0.25 s, so
        /// the final assignment sets the exact end value.
        /// </summary>
        IEnumerator BackgroundAction(bool isActive)
        {
            float time = Time.realtimeSinceStartup;
            Bakcground.gameObject.SetActive(true);

            while (Time.realtimeSinceStartup - time < 0.25f)
            {
                if (isActive == true)
                    Bakcground.alpha = 0.7f * ((Time.realtimeSinceStartup - time) / 0.25f);
                else
                    Bakcground.alpha = 0.7f - (0.7f * ((Time.realtimeSinceStartup - time) / 0.25f));
                yield return null;
            }
            
            if (isActive == true)
                Bakcground.alpha = 0.7f;
            else
                Bakcground.alpha = 0f;
        }

        public void BackgroundOff()
        {
            Bakcground.gameObject.SetActive(false);
        }

        /// <summary>
        /// Follows the same flow as CreatePopup but uses the fixed TextPopup prefab and puts Text
        /// on its label; because there is no prefab lookup, the lock is the only early return.
        /// </summary>
        public void CreateTextPopup(string Text, PopupAddType AddType = PopupAddType.Overlap)
        {
            // 팝업 중복 클릭 방지
            if (PopupUseTouchImpossible == true)
                return;

            PopupUseTouchImpossible = true;

            if (PopupList.Count == 0)
                StartCoroutine(BackgroundAction(true)); // 백그라운드 보이기

            GameObject createObject = Instantiate(Resources.Load("Prefab/Popup/TextPopup"), new Vector3(0, 0, 800), transform.rotation) as GameObject;  //프리팹 생성            
            createObject.GetComponent<TextPopup>().TextLabel.text = Text;

            switch (AddType)
            {
                case PopupAddType.Overlap:
                    {
                        AddPopupObject(createObject);
                    }
                    break;
                case PopupAddType.PrevDelete:
                    {
                        if (PopupList.Count == 0)
                            AddPopupObject(createObject);
                        else
                            StartCoroutine(DeleteAfterCreatePopup(PopupList[PopupList.Count - 1], createObject));
                    }
                    break;
                case PopupAddType.Push:
                    {
                        if (PopupList.Count == 0)
                            AddPopupObject(createObject);
                        else
                            StartCoroutine(KeepAfterCreatePopup(PopupList[PopupList.Count - 1], createObject));
                    }
                    break;
            }                        

            TouchBlockingObject.SetActive(true);
        }

        /// <summary>
        /// Asks the previous popup to keep itself (argument false) and polls every frame until it
        /// sets m_bKeepCompleteFlag. The previous popup stays in PopupList and keeps its depth.
        /// </summary>
        private IEnumerator KeepAfterCreatePopup(GameObject PrevObject, GameObject createObject)
        {
            PrevObject.GetComponent<PopupBase>().KeepAndDeletePopup(false);
            while (PrevObject.GetComponent<PopupBase>().m_bKeepCompleteFlag == false)
                yield return null;
            AddPopupObject(createObject);
        }

        /// <summary>
        /// Asks the previous popup to close for replacement (argument true), waits for
        /// m_bDeletePossibleFlag, then removes and destroys it. Both counters step back one slot,
        /// so the new popup takes the old one's slot: with one popup at 3501/15, the counters fall
        /// from 3551/18 back to 3501/15.
        /// </summary>
        private IEnumerator DeleteAfterCreatePopup(GameObject PrevObject, GameObject createObject)
        {
            PrevObject.GetComponent<PopupBase>().KeepAndDeletePopup(true);
            while (PrevObject.GetComponent<PopupBase>().m_bDeletePossibleFlag == false)
                yield return null;

            PopupList.Remove(PrevObject);
            GameObject.Destroy(PrevObject);

            PanelDepth -= 50;
            PopupCreateTotalPanelDepthNumber -= 3;

            AddPopupObject(createObject);
        }

        /// <summary>
        /// Asks every listed popup to close, then zeroes the background alpha at once, so the
        /// background is hidden even when DeleteBackgroundAnimation starts no fade.
        /// </summary>
        public void CloseAllPopup()
        {
            for (int i = 0; i < PopupList.Count; i++)
                PopupList[i].GetComponent<PopupBase>().ClosePopup();

            DeleteBackgroundAnimation();
            Bakcground.alpha = 0;
        }

        /// <summary>
        /// Removes and destroys a closing popup, moves both depth counters back one slot and
        /// releases the lock. When popups remain and the new top one was kept by a Push, its
        /// m_bShowInit is reset.
        /// </summary>
        public void DeletePopup(GameObject gameObject)
        {
            PopupList.Remove(gameObject);
            GameObject.Destroy(gameObject);
            // 팝업이 전부 닫힌 경우 터치 블로킹 해제
            if (PopupList.Count == 0)
            {
                TouchBlockingObject.SetActive(false);
            }
            else
            {
                if (PopupList[PopupList.Count - 1].GetComponent<PopupBase>().m_bKeepCompleteFlag == true)
                {
                    PopupList[PopupList.Count - 1].GetComponent<PopupBase>().m_bShowInit = false;
                }
            }

            PanelDepth -= 50;
            PopupCreateTotalPanelDepthNumber -= 3;

            PopupUseTouchImpossible = false;
        }

        /// <summary>
        /// Closes every listed popup of the given type, not only the first one found.
        /// </summary>
        public void DeleteSelectPopup(PopupType ePopupType)
        {
            for(int i = 0; i < PopupList.Count; i++)
            {
                if (PopupList[i].GetComponent<PopupBase>().ePopupType == ePopupType)
                    PopupList[i].GetComponent<PopupBase>().ClosePopup();
            }
        }

        #endregion

        #region 토스트 팝업

        /// <summary>
        /// Toasts skip the lock, the background and the touch blocker, so they can appear over
        /// popups or on their own.
        /// </summary>
        public void CreateToast(string msg)
        {
            GameObject createToast = Instantiate(Resources.Load("Prefab/Popup/ToastPopup"), new Vector3(0, 0, 800), transform.rotation) as GameObject;   //프리팹 생성  
            createToast.GetComponent<ToastPopup>().TextLabel.text = msg;
            
            AddToastObject(createToast);
        }

        public void DeletePrevToast()
        {
            for (int i = 0; i < ToastPopupList.Count; i++)
                GameObject.Destroy(ToastPopupList[i].gameObject);
            ToastPopupList.Clear();
        }

        #endregion

        #region 토스트 외 팝업 처리 로직

        /// <summary>
        /// Mirrors AddPopupObject but uses the toast counters. It reads PopupCreateTotalNumber
        /// without increasing it, so a toast shares its number with the next popup.
        /// </summary>
        private void AddToastObject(GameObject toastObject)
        {
            toastObject.SetActive(true);
            PopupBase popup = toastObject.GetComponent<PopupBase>();

            //팝업 설정
            toastObject.transform.parent = PopupParent.transform;
            toastObject.transform.localScale = Vector3.one;

            popup.PopupAnimationTypeSetting();

            //생성번호를 지정
            popup.PopupCreateNumber = PopupCreateTotalNumber;

            // Wraps the toast range: toasts 1 to 25 take render queues 4001 to 4049. After that
            // the value is 4051, so the 26th toast starts again at 4001 with depth 55.
            if (ToastPanelDepth >= 4050)
            {
                ToastPanelDepth = 4001;
                ToastCreateTotalPanelDepthNumber = 55;
            }

            //팝업의 depth를 지정
            toastObject.GetComponent<UIPanel>().startingRenderQueue = ToastPanelDepth;
            toastObject.GetComponent<UIPanel>().depth = ToastCreateTotalPanelDepthNumber;

            ToastCreateTotalPanelDepthNumber += 1;

            ToastPopupList.Add(toastObject);
            ToastPanelDepth += 2;
            
            popup.CreateInitialize();
            popup.m_bSettingComplete = true;
        }

        /// <summary>
        /// Starts the fade out only while exactly one popup is listed, which is the case when the
        /// last popup closes before DeletePopup removes it.
        /// </summary>
        public void DeleteBackgroundAnimation()
        {
            if (PopupList.Count == 1)
                StartCoroutine(BackgroundAction(false));
        }

        /// <summary>
        /// Parents the popup, gives it the current render queue and depth, advances both counters
        /// by one slot and puts it on top of PopupList before running its own initialization.
        /// </summary>
        private void AddPopupObject(GameObject popupObject)
        {
            popupObject.SetActive(true);
            PopupBase popup = popupObject.GetComponent<PopupBase>();

            //팝업 설정
            popupObject.transform.parent = PopupParent.transform;
            popupObject.transform.localScale = new Vector3(1, 1, 1);

            popup.PopupAnimationTypeSetting();

            //생성번호를 지정
            popup.PopupCreateNumber = PopupCreateTotalNumber;

            //팝업의 depth를 지정
            popupObject.GetComponent<UIPanel>().startingRenderQueue = PanelDepth;
            popupObject.GetComponent<UIPanel>().depth = PopupCreateTotalPanelDepthNumber;
            PopupCreateTotalNumber += 1;

            PanelDepth += 50;
            PopupCreateTotalPanelDepthNumber += 3;

            PopupList.Add(popupObject);
            popup.m_bSettingComplete = true;

            // The lock is released here, which is also where a deferred PrevDelete or Push
            // creation completes.
            PopupUseTouchImpossible = false;
            popup.CreateInitialize();
            popup.BackgroundObject.SetActive(true);
        }
        #endregion

        /// <summary>
        /// Closes the top popup and returns true when one was open, so the caller can tell whether
        /// the back key was consumed.
        /// </summary>
        public bool AndroidBackKeyPopupCheck()
        {
            if (PopupList.Count != 0)
            {
                PopupList[PopupList.Count - 1].GetComponent<PopupBase>().ClosePopup();
                return true;
            }
            return false;
        }

        public int PopupOpenCount()
        {
            return PopupList.Count;
        }
    }
    #endregion
}
