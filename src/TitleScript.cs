/*
 * Runs the title screen. Start sets up popups, starts Google login, restores the saved UUID,
 * initializes texts and starts the native push and country-code setup. About three seconds later
 * Update registers the push token and starts LoadData once. LoadData loads each data table in
 * turn, advancing the progress slider, then reads the save file, swaps the slider for the touch
 * button and marks loading complete. TouchNextScene loads the Main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HDPopup;
using HDTextLanguage;

public class TitleScript : MonoBehaviour {

    public UIWidget ScreenRect;
    public UISlider slider;
    public UISprite TouchSprite;
    public UISprite TouchSpriteUS;
    public HDButton Button;

	public string imageName;
    private bool NextSceneFlag;

    public HDSound.SoundManager soundManagerPrefab;

    void Start()
    {
        Button.buttonPressToScale = false;
        // 백그라운드 운영 허용
        Application.runInBackground = true;

        // 팝업매니져에 팝업 세팅
        Unity_Singleton<PopupManager>.GetInstance().PopupSetting();

        Unity_Singleton<DataManager>.GetInstance();
        Unity_Singleton<DataManager>.GetInstance().GoogleLogin();
        
		// A UUID saved in PlayerPrefs is restored into DataManager; without one, UniqueID keeps
		// whatever value DataManager already holds.
		if( PlayerPrefs.HasKey( "UUID" ) )
		{
			Unity_Singleton<DataManager>.GetInstance().UniqueID = PlayerPrefs.GetString( "UUID" );
		}
        
        Unity_Singleton<TextManager>.GetInstance().TextInitialize();

        Button.gameObject.SetActive(false);

        // GCM 초기화
        DraleRia.NativeManager.instance.GCMInit();
        // 국가코드 확인
        DraleRia.NativeManager.instance.GetCountryCode();

        slider.value = 0f;
    }
	
	private IEnumerator LoadData()
	{
		// Gives one slider step per hero, monster, item and shop entry, plus one for the final
		// step after the save file is read. Counts adding up to 39 plus 1 give steps of 1/40 =
		// 0.025.
		int TotalCount = Unity_Singleton<DataManager>.GetInstance().GetHeroDataCount() + Unity_Singleton<DataManager>.GetInstance().GetMonsterDataCount()
				+ Unity_Singleton<DataManager>.GetInstance().GetItemDataCount() + Unity_Singleton<DataManager>.GetInstance().GetShopDataCount() + 1;
        Unity_Singleton<AssetsManager>.GetInstance().CreateGameObject<HDSound.SoundManager>(soundManagerPrefab.gameObject);

        System.Action OneFrame = () =>
                            {
                                slider.value += 1.0f / TotalCount;
                            };
        yield return StartCoroutine(Unity_Singleton<DataManager>.GetInstance().LoadHeroData(OneFrame));
        yield return StartCoroutine(Unity_Singleton<DataManager>.GetInstance().LoadMonsterData(OneFrame));
        yield return StartCoroutine(Unity_Singleton<DataManager>.GetInstance().LoadItemData(OneFrame));
        yield return StartCoroutine(Unity_Singleton<DataManager>.GetInstance().LoadShopData(OneFrame));
        yield return StartCoroutine(Unity_Singleton<DataManager>.GetInstance().LoadDecoData(OneFrame));
        Unity_Singleton<DataManager>.GetInstance().ReadDataFile();
		
		if( OneFrame != null )
			OneFrame();

        Button.gameObject.SetActive(true);
        slider.gameObject.SetActive(false);

        // The Korean country code shows TouchSprite; any other code shows TouchSpriteUS.
        if (Unity_Singleton<DataManager>.GetInstance().CountryCode == HDDefine.HDCountryCode.KR)
        {
            TouchSprite.gameObject.SetActive(true);
            TouchSpriteUS.gameObject.SetActive(false);
        }
        else
        {
            TouchSprite.gameObject.SetActive(false);
            TouchSpriteUS.gameObject.SetActive(true);
        }

        Unity_Singleton<DataManager>.GetInstance().mLoadComplete = true;
    }

    float GCMWaitTime = 0;
    bool waitFlag = false;

    void Update()
    {
        GCMWaitTime += Time.deltaTime;

        // waitFlag ensures the token request and LoadData start only once, on the first frame at
        // or after three seconds.
        if (GCMWaitTime >= 3 && !waitFlag)
        {
            Unity_Singleton<LanviRex.NetworkManager>.GetInstance().Web_Request(new Web_RegistPushToken(null), false);
            StartCoroutine(LoadData());
            waitFlag = true;
        }
        
        // Android Back-Key 안드로이드 백키 처리
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Unity_Singleton<PopupManager>.GetInstance().AndroidBackKeyPopupCheck();
            }
        }
    }

    public void TouchNextScene()
    {
        // NextSceneFlag guards against repeated touches starting the Main load more than once.
        if (!NextSceneFlag)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            NextSceneFlag = true;
        }
    }
}
