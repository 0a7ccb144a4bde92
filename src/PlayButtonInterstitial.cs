/*
 * Runs an interstitial ad button on spot 2. Start hides the button, initialises through
 * AdstirVideoAds with the interstitial media id, installs five AdstirInterstitial listeners and
 * calls Load. Load requests an ad and keeps the button hidden until OnLoad, or shows it at once
 * when an ad is ready. Failed loads, failed starts and closes each call Load again. Show plays
 * only a ready ad, and no reward or show action is exposed. Pause and resume go to
 * AdstirInterstitial once initialized is set.
 */
using UnityEngine;

public class PlayButtonInterstitial : MonoBehaviour
{

    private const string media = "YOUR_INTERSTITIAL_MEDIA_ID";
    private const int spot = 2;
    private bool paused = false;
    /// <summary>
    /// Set last in Start, after Init and the listener setup; until then OnApplicationPause and
    /// Update skip the API calls.
    /// </summary>
    private bool initialized = false;

    // Use this for initialization
    public void Start()
    {
        // ボタンを使用不可にする
        this.gameObject.SetActive(false);

        AdstirVideoAds.Init(media, new int[] { spot });

        // 広告の通知を受け取るためにリスナを登録
        AdstirInterstitial.OnLoad = OnLoad;
        AdstirInterstitial.OnFailToLoad = OnFailToLoad;
        AdstirInterstitial.OnStart = OnStart;
        AdstirInterstitial.OnFailToStart = OnFailToStart;
        AdstirInterstitial.OnClose = OnClose;

        this.initialized = true;

        this.Load();
    }

    public void Load()
    {
        // Requests an ad only when none is ready. The button then stays hidden until OnLoad shows
        // it again; with an ad already ready, no OnLoad comes, so it shows at once.
        if (AdstirInterstitial.CanShow(spot) == false)
        {
            AdstirInterstitial.Load(spot);

            //読み込むための準備
            //一旦ボタンを使用不可にしてロードが終わったらボタンを使用可能にする
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    public void Show()
    {
        //広告が再生可能であれば広告を再生
        if (AdstirInterstitial.CanShow(spot))
        {
            // With no ad ready the tap does nothing; the button is normally hidden then, since
            // Load deactivated it.
            AdstirInterstitial.Show(spot);
        }
    }


    //広告の受信に成功したとき
    public void OnLoad(int spot)
    {
        UnityEngine.Debug.Log("Loaded.");
        this.gameObject.SetActive(true);
    }

    //広告の受信に失敗したとき
    public void OnFailToLoad(int spot)
    {
        UnityEngine.Debug.Log("Failed to load.");
        this.Load();
    }

    //広告の再生が始まったとき
    public void OnStart(int spot)
    {
        UnityEngine.Debug.Log("Started.");
    }

    //広告の再生に失敗したとき
    public void OnFailToStart(int spot)
    {
        UnityEngine.Debug.Log("Failed to start.");
        this.Load();
    }

    //広告が閉じた時
    public void OnClose(int spot)
    {
        UnityEngine.Debug.Log("Interstitial Closed.");
        // Each close starts the next request, hiding the button until that ad loads.
        this.Load();
    }

    //アプリがバックグラウンドに移った時
    //EditorではポーズメニューではなくGameウィンドウをクリックすると適用されます
    public void OnApplicationPause()
    {
        UnityEngine.Debug.Log("AndroidPause.");
        this.paused = true;
        if (this.initialized == true)
        {
            AdstirInterstitial.AndroidPause();
        }
    }

    //アプリがフォアグラウンドに戻ってきた時
    //EditorではポーズメニューではなくGameウィンドウをクリックすると解除されます
    public void Update()
    {
        if (this.paused == true)
        {
            UnityEngine.Debug.Log("AndroidResume.");
            this.paused = false;
            if (this.initialized == true)
            {
                AdstirInterstitial.AndroidResume();
            }
        }
    }

}
