/*
 * Plays the intro logos, then loads scene index 1. Start begins the sequence itself only in the
 * editor or on certain platform and service combinations; otherwise another caller must invoke
 * ShowLogoStart, which runs once. When usingBigMouth is set, the sequence waits until the OnGUI
 * dialog sets a static connection flag, then three more seconds. Each matching entry then plays in
 * order, either as a full-screen movie or as an image faded in and out under a black overlay.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneMain : MonoBehaviour
{
    public static bool bigMouthConnectOK
    { get { return s_bigMouthConnectOK; } }
    
    [SerializeField]
    private GUITexture m_logo;
    [SerializeField]
    private GUITexture m_logoBack;
    [SerializeField]
    private GUITexture m_fadeInOut;
    [SerializeField]
    private GUITexture m_ratingMark;
    [SerializeField]
    private IntroLogoInfo[] m_logoInfos;

    private bool m_logoStarted = false;

    /// <summary>
    /// Static, so once set it stays set for the rest of the process, across scene loads.
    /// </summary>
    private static bool s_bigMouthConnectOK = false; // 게임이 시작할 때는 반드시 BigMouth Zip을 받아놓는다. 

    void Start()
    {
        // 에디터 실행 시에도 ShowLogoStart()를 강제 실행 함.
        if (Application.isEditor || (SystemManager.Instance.serviceMgr.currentService == ServiceType.KakaoTalk && Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer))
        {
            ShowLogoStart();
        }
    }

    public void ShowLogoStart()
    {
        // Later calls return at once, so no second sequence can run in parallel.
        if (m_logoStarted)
        {
            //중복으로 로고를 출력하지 않도록 한다.
            return;
        }
        m_logoStarted = true;
        DebugUtil.Log("ShowLogoStart");
        StartCoroutine(ShowLogosAndProceed());
    }

    IEnumerator ShowLogosAndProceed()
    {
        if (SystemManager.Instance.multiLanguage.usingBigMouth)
        {
            // Polled every frame, and only DoBigMouthDialog ever sets this flag.
            while(false == s_bigMouthConnectOK)
            {
                yield return null;
            }
            // BigMouth zip 파일을 받을때까지 기다린다. 
            yield return new WaitForSeconds(3f);
        }

        
        // Entries play strictly in array order, each finished before the next, and skipped entries
        // take no time.
        for (int i = 0; i < m_logoInfos.Length; i++)
        {
            IntroLogoInfo info = m_logoInfos[i];

            bool properOS = false;
            // An OS value not listed leaves properOS false, so the entry is skipped.
            switch (info.targetOS)
            {
            case IntroLogoInfo.OS.Android :
                properOS = Application.platform == RuntimePlatform.Android;
                break;
            case IntroLogoInfo.OS.iOS :
                properOS = Application.platform == RuntimePlatform.IPhonePlayer;
                break;
            case IntroLogoInfo.OS.None :
                properOS = true;
                break;
            }

            // 서비스 타입을 구별하기 위해 추가함.
            bool properService = (info.serviceType == ServiceType.Common || info.serviceType == SystemManager.Instance.serviceMgr.currentService);
            

            if (properService && properOS)
            {
                if (info.isMovie)
                {
                    yield return StartCoroutine(ShowMovieAndDelay(m_logoInfos[i]));
                }
                else
                {
                    yield return StartCoroutine(ShowAndHideLogo(m_logoInfos[i]));
                }
            }
        }
        LoadTitleScene();
    }

    IEnumerator ShowAndHideLogo(IntroLogoInfo info)
    {
        m_logo.texture = FileSystemUtil.Load(info.imagePath) as Texture;
        // Multiplying a Color by 0.5 halves all four channels, alpha included.
        m_logoBack.color = info.backColor * 0.5f;

        bool showKakaoRating = (SystemManager.Instance.serviceMgr.currentService == ServiceType.KakaoTalk);

        // The mark is shown only when the entry asks for it and the current service is the one
        // checked just above; otherwise m_ratingMark keeps its earlier enabled state.
        if (info.showRatingMark && showKakaoRating)
        {
            m_ratingMark.enabled = info.showRatingMark;

            m_ratingMark.texture = FileSystemUtil.Load(info.ratingMarkPath) as Texture;

            // pixelInset는 해상도가 변화해도 원래 설정한 값으로 남아 변화가 없고, pixelInset 좌표의 기준은 왼쪽 하단입니다.
            // 화면 비율에 맞게 위치를 반응형으로 수정
            int wndWidth = Screen.width;
            int wndHeight = Screen.height;

            int ratingMarkWidth = m_ratingMark.texture.width;
            int ratingMarkHeight = m_ratingMark.texture.height;
            
            // On a 1280x720 screen with a 200x100 texture, the ratio is 2, markHeight 180 and
            // markWidth 360. The inset then starts at x 280, y 180, so its top-right corner sits
            // at the screen centre.
            float ratioRtoL = ((float)ratingMarkWidth / (float)ratingMarkHeight);

            // Rating마크의 세로 크기는 Window 세로의 1/4로 표시함. 비율에 맞게 세로크기에 따라 가로크기를 지정.
            float markHeight = Screen.height * 0.25f;
            float markWidth = markHeight * ratioRtoL;

            m_ratingMark.pixelInset = new Rect(wndWidth * 0.5f - markWidth, wndHeight * 0.5f - markHeight, markWidth, markHeight);

        }
        // The fade-in runs the overlay alpha from 0.5 to 0 over fadeTime, then sets it to exactly
        // 0 because the last frame may stop short; a fadeTime of 0 skips the loop.
        float time = Time.time;
        while ((Time.time - time) < info.fadeTime)
        {
            float alpha = Mathf.Lerp(0.5f, 0.0f, (Time.time - time) / info.fadeTime);
            m_fadeInOut.color = new Color(0, 0, 0, alpha);

            yield return null;
        }

        m_fadeInOut.color = new Color(0, 0, 0, 0);
        yield return new WaitForSeconds(info.showingTime);

        time = Time.time;

        // The fade-out mirrors it from 0 back to 0.5. The screen stays dimmed for the next entry,
        // and both textures are released.
        while ((Time.time - time) < info.fadeTime)
        {
            float alpha = Mathf.Lerp(0.0f, 0.5f, (Time.time - time) / info.fadeTime);
            m_fadeInOut.color = new Color(0, 0, 0, alpha);
            yield return null;
        }

        m_fadeInOut.color = new Color(0, 0, 0, 0.5f);
        m_logo.texture = null;
        m_ratingMark.texture = null;
    }

    IEnumerator ShowMovieAndDelay(IntroLogoInfo info)
    {
        Handheld.PlayFullScreenMovie(info.imagePath, info.backColor, 
            FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);

        // Movie playback is not tracked; the wait is a fixed showingTime plus two fades, so a 2 s
        // showing time with 0.5 s fades waits 3 s.
        float delayTime = info.showingTime + info.fadeTime * 2;
        yield return new WaitForSeconds(delayTime);
    }

    void LoadTitleScene()
    {
        DebugUtil.Log("LoadTitleScene");
        // Build index 1 loads asynchronously, and nothing here waits for it.
        Application.LoadLevelAsync(1);
	}

    private void OnGUI()
    {
        MultiLangSupport multiLang = SystemManager.Instance.multiLanguage;

         // The modal window is drawn every frame until the flag turns true.
         if (multiLang.usingBigMouth && false == s_bigMouthConnectOK)
         {
             float width = 350;
             float height = 200;
             Rect rect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
             rect = GUI.ModalWindow(0, rect, DoBigMouthDialog, "\nConnect BigMouth first and click ok to continue.");

         }
        
    }

    private void DoBigMouthDialog(int windowID)
    {

        if (GUI.Button(new Rect(150, 150, 50, 30), "OK"))
        {
            // OK sets the flag only when both the database and the multi-language connection
            // report connected; otherwise the dialog stays up.
            s_bigMouthConnectOK = DefaultDBAccessor.Instance.IsConnected() && SystemManager.Instance.multiLanguage.bigMouthConnected;
        }
    }
}
