/*
 * Shows the splash logo and then loads Title. Start sets a 720x1280 full-screen resolution, and
 * the first LateUpdate starts LogoPlay once. LogoPlay fades and scales the logo in over 0.2 s,
 * holds it 1.5 s, fades it out in 0.1 s and then loads Title asynchronously.
 */
using UnityEngine;
using System.Collections;

public class LogoScript : MonoBehaviour {

    public TweenAlpha LogoAlpha;
    public TweenScale LogoScale;

    private bool m_bIsLoading;

	void Awake () {
        // Keeps the display from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Use this for initialization
	void Start () {
        Screen.SetResolution( 720, 1280, true);
        m_bIsLoading = false;
	}
	
	void LateUpdate () {
        if (m_bIsLoading == false)
        {
            StartCoroutine(LogoPlay());
            
            m_bIsLoading = true;
        }
	}

    IEnumerator LogoPlay()
    {
        yield return new WaitForSeconds(0.5f);

        LogoAlpha.duration = 0.2f;
        LogoAlpha.Play(true);
        LogoScale.duration = 0.2f;
        LogoScale.Play(true);

        yield return new WaitForSeconds(1.5f);

        LogoAlpha.duration = 0.1f;
        LogoAlpha.Play(false);

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(LoadGameScene());
    }

    IEnumerator LoadGameScene()
    {
        AsyncOperation sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Title");

        while (!sync.isDone)
        {
            yield return true;
        }
    }
}
