/*
 * Sets up sound, saved data and the title screen at startup, swaps the full-screen background, and
 * drives a transition overlay whose Animator covers and uncovers the screen. It stores itself in
 * the inherited CommonController member, through which the scene controllers here call
 * ShowBackground, TransitionIn, TransitionOut and DirectTransition. Other scenes are added on top
 * additively and later unloaded by name, while this controller keeps its backgrounds and overlay
 * across them. A screen change is TransitionOut in the leaving scene, then TransitionIn from the
 * new scene's Start once it has loaded.
 */
using System.Collections;
using WELROFEN.Data;
using WELROFEN.Define;
using WELROFEN.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELROFEN.Controller
{
    public class CommonController : BaseController
    {
        /// <summary>
        /// Each value selects one pair of background objects below: a standard one and an iPhone X
        /// variant, chosen at run time by ViewUtil.IsIphoneX.
        /// </summary>
        public enum Background
        {
            Title,
            Input,
            InputAlternative,
            Animation,
            Result,
            List,
            Mariage
        }

        /*******************************************************************/

        [SerializeField] private GameObject titleBackground;
        [SerializeField] private GameObject inputBackground;
        [SerializeField] private GameObject inputAlternativeBackground;
        [SerializeField] private GameObject animationBackground;
        [SerializeField] private GameObject resultBackground;
        [SerializeField] private GameObject listBackground;
        [SerializeField] private GameObject mariageBackground;
        [SerializeField] private GameObject iPhoneXTitleBackground;
        [SerializeField] private GameObject iPhoneXInputBackground;
        [SerializeField] private GameObject iPhoneXInputAlternativeBackground;
        [SerializeField] private GameObject iPhoneXAnimationBackground;
        [SerializeField] private GameObject iPhoneXResultBackground;
        [SerializeField] private GameObject iPhoneXListBackground;
        [SerializeField] private GameObject iPhoneXMariageBackground;

        [SerializeField] private Animator transitionAnimator;

        /// <summary>
        /// Handle of the running TransitionIn fade-in, kept so that a new cover sequence can stop
        /// it before it deactivates the overlay that sequence has just shown.
        /// </summary>
        private Coroutine transitionInCoroutine;

        /// <summary>
        /// This hides the base Awake, so base.Awake has to be called explicitly here before the
        /// table setup.
        /// </summary>
        new private void Awake()
        {
            base.Awake();
            DBUtil.CreateBirthdayTable();
        }

        // Use this for initialization
        private void Start()
        {
            // The mask stays up through startup; it is lowered later by the controller of the
            // scene that loads, for example once the date picker opens in the input scene.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            //マルチタッチできるが、使わないのでfalse
            Input.multiTouchEnabled = false;

            //ボリューム初期化
            SoundController soundController = SingletonMonoBehaviour<SoundController>.Instance;
            soundController.SetBGMVolume(soundController.defaultNormalBGMVolume);
            SingletonMonoBehaviour<SoundController>.Instance.PlayBGM(BGMEnum.MainMenuBGM, true, true);


            // Set before the title scene is requested, because the scene controllers shown reach
            // this instance through the inherited CommonController member in their own Start.
            CommonController = this;

            ShowBackground(Background.Title);

            SaveFileManager.Load();

            //入力値を削除
            InputDataValue.DeleteAll();

            // The title scene is added on top of this one rather than replacing it, which keeps
            // this controller, its backgrounds and the transition overlay alive.
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.TitleScene.ToString(), LoadSceneMode.Additive);
        }

        /// <summary>
        /// BGの切り替え
        /// </summary>
        /// <param name="background">切り替え先のバックグラウンド</param>
        public void ShowBackground(Background background)
        {
            // Every background is cleared first, so at most one of the fourteen objects is active
            // afterwards. Example: Result on an iPhone X activates only iPhoneXResultBackground;
            // the same call on another device activates only resultBackground.
            HideAllBackground();

            switch (background)
            {
                case Background.Title:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXTitleBackground.SetActive(true);
                    }
                    else
                    {
                        titleBackground.SetActive(true);
                    }
                    break;
                case Background.Input:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXInputBackground.SetActive(true);
                    }
                    else
                    {
                        inputBackground.SetActive(true);
                    }
                    break;
                case Background.InputAlternative:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXInputAlternativeBackground.SetActive(true);
                    }
                    else
                    {
                        inputAlternativeBackground.SetActive(true);
                    }
                    break;
                case Background.Animation:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXAnimationBackground.SetActive(true);
                    }
                    else
                    {
                        animationBackground.SetActive(true);
                    }
                    break;
                case Background.Result:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXResultBackground.SetActive(true);
                    }
                    else
                    {
                        resultBackground.SetActive(true);
                    }
                    break;
                case Background.List:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXListBackground.SetActive(true);
                    }
                    else
                    {
                        listBackground.SetActive(true);
                    }
                    break;
                case Background.Mariage:
                    if(ViewUtil.IsIphoneX())
                    {
                        iPhoneXMariageBackground.SetActive(true);
                    }
                    else
                    {
                        mariageBackground.SetActive(true);
                    }
                    break;
                // Reached only by a value cast outside the enum; the screen is then left with no
                // background, since all were hidden above.
                default:
                    Debug.LogWarning("unknown background " + background.ToString());
                    break;
            }
        }

        /// <summary>
        /// Each of the fourteen fields is dereferenced, so all of them must be assigned in the
        /// inspector, the iPhone X set included, on every device.
        /// </summary>
        private void HideAllBackground()
        {
            titleBackground.SetActive(false);
            inputBackground.SetActive(false);
            inputAlternativeBackground.SetActive(false);
            animationBackground.SetActive(false);
            resultBackground.SetActive(false);
            listBackground.SetActive(false);
            mariageBackground.SetActive(false);


            iPhoneXTitleBackground.SetActive(false);
            iPhoneXInputBackground.SetActive(false);
            iPhoneXInputAlternativeBackground.SetActive(false);
            iPhoneXAnimationBackground.SetActive(false);
            iPhoneXResultBackground.SetActive(false);
            iPhoneXListBackground.SetActive(false);
            iPhoneXMariageBackground.SetActive(false);
        }

        /// <summary>
        /// 遷移中のderectionを開始してからシーン遷移する
        /// </summary>
        /// <param name="unload">アンロードシーン</param>
        /// <param name="load">ロードシーン</param>
        public void TransitionOut(AppDefine.SceneEnum unload, AppDefine.SceneEnum load)
        {
            // A fade-in still waiting to hide the overlay would hide it during this fade-out.
            if (transitionInCoroutine != null) { StopCoroutine(transitionInCoroutine); }
            // A finished fade-in may have deactivated the overlay, so it is re-enabled and
            // restarted from DefaultState at time zero before the TransitionOut trigger, so the
            // cover plays from its beginning.
            transitionAnimator.gameObject.SetActive(true);
            transitionAnimator.Play("DefaultState", -1, 0f);
            transitionAnimator.SetTrigger("TransitionOut");
            StartCoroutine(TransitionOutCoroutine(unload, load));
        }

        /// <summary>
        /// 遷移アニメーション終了後シーン遷移させるコルーチン
        /// </summary>
        /// <param name="unload">アンロードシーン</param>
        /// <param name="load">ロードシーン</param>
        /// <returns></returns>
        private IEnumerator TransitionOutCoroutine(AppDefine.SceneEnum unload, AppDefine.SceneEnum load)
        {
            // The half-second wait uses scaled time and runs while the cover animation plays.
            // Unload and load are then issued together without waiting; the Input and List
            // controllers call TransitionIn from their Start to uncover the new scene.
            yield return new WaitForSeconds(0.5f);

            SceneManager.UnloadSceneAsync(unload.ToString());
            SceneManager.LoadSceneAsync(load.ToString(), LoadSceneMode.Additive);
        }

        /// <summary>
        /// 遷移画面のディレクションを開始する
        /// </summary>
        public void TransitionIn()
        {
            // The overlay stays active while the TransitionIn animation plays and is switched off
            // half a second later by the stored coroutine.
            transitionAnimator.SetTrigger("TransitionIn");
            transitionInCoroutine = StartCoroutine(TransitionInCoroutine());
        }

        private IEnumerator TransitionInCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            transitionAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// 遷移先でバックグランドみせるために、事前処理させる
        /// </summary>
        /// <param name="action">事前処理</param>
        public void DirectTransition(System.Action action)
        {
            // Same cover sequence as TransitionOut but with no scene change: action runs while the
            // screen is covered, then the overlay uncovers it, so the caller can rebuild its view
            // out of sight.
            if (transitionInCoroutine != null) { StopCoroutine(transitionInCoroutine); }
            transitionAnimator.gameObject.SetActive(true);
            transitionAnimator.Play("DefaultState", -1, 0f);
            transitionAnimator.SetTrigger("TransitionOut");
            StartCoroutine(DirectTransitionCoroutine(action));
        }

        private IEnumerator DirectTransitionCoroutine(System.Action action)
        {
            // Timeline: at 0 s the cover starts, at 0.5 s action runs and uncovering begins, at
            // 1.0 s the overlay is deactivated.
            yield return new WaitForSeconds(0.5f);
            action();
            transitionAnimator.SetTrigger("TransitionIn");
            yield return new WaitForSeconds(0.5f);
            transitionAnimator.gameObject.SetActive(false);
        }
    }
}
