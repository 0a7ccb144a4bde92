/*
 * Runs a rewarded-video button on spot 1. Start hides the button, sets the user id and initialises
 * the ad API for this spot. It then installs this object's methods as the AdstirVideoReward
 * listeners and calls Load. Visibility tracks readiness: Load hides the button while a request is
 * out and OnLoad shows it, and a failed load, a failed start and each close call Load again to
 * fetch the next ad. Show plays only a ready ad and fires the show action first; the callback
 * action fires on OnComplete.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour
{

    private const string media = "YOUR_REWARD_MEDIA_ID";
    /// <summary>
    /// Spot used by Init, CanShow, Load and Show; the listeners' spot parameters shadow it and are
    /// not read.
    /// </summary>
    private const int spot = 1;
    private bool paused = false;
    /// <summary>
    /// False until Start has called Init and installed the listeners, so a pause before then is not
    /// sent to the API.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Reward hook run from OnComplete; OnFinish and OnClose do not call it.
    /// </summary>
    public System.Action callback;
    public System.Action show;

    // Use this for initialization
    public void Start()
    {
        this.gameObject.SetActive(false);
        AdstirVideoAds.SetMediaUserID("Please Set Unique User Identifier");

        AdstirVideoAds.Init(media, new int[] { spot });

        // 広告の通知を受け取るためにリスナを登録
        AdstirVideoReward.OnLoad = OnLoad;
        AdstirVideoReward.OnFailToLoad = OnFailToLoad;
        AdstirVideoReward.OnStart = OnStart;
        AdstirVideoReward.OnFailToStart = OnFailToStart;
        AdstirVideoReward.OnComplete = OnComplete;
        AdstirVideoReward.OnCancel = OnCancel;
        AdstirVideoReward.OnFinish = OnFinish;
        AdstirVideoReward.OnClose = OnClose;

        this.initialized = true;

        this.Load();
    }

    public void Load()
    {
        // Requests an ad only when none is ready. The button stays hidden until OnLoad; with an ad
        // already ready, no OnLoad comes, so it shows at once.
        if (AdstirVideoReward.CanShow(spot) == false)
        {
            AdstirVideoReward.Load(spot);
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
        if (AdstirVideoReward.CanShow(spot))
        {
            show?.Invoke();
            AdstirVideoReward.Show(spot);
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
        // Retries at once: Load requests again while CanShow is still false.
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

    //視聴完了時のコールバック
    public void OnComplete(int spot)
    {
        callback?.Invoke();
        Debug.Log("Rewarded");
    }

    //広告が途中でキャンセルされたとき
    public void OnCancel(int spot)
    {
        UnityEngine.Debug.Log("Canceled.");
    }

    //広告を最後まで再生した時
    public void OnFinish(int spot)
    {
        UnityEngine.Debug.Log("Finished.");
    }

    //広告が閉じた時
    public void OnClose(int spot)
    {
        UnityEngine.Debug.Log("Closed.");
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
            AdstirVideoReward.AndroidPause();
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
                AdstirVideoReward.AndroidResume();
            }
        }
    }

}
