/*
 * Runs the heart-fusion scene. Start widens the drag threshold, shows the tutorial and schedules
 * StartAnimation five seconds later. StartAnimation starts the music and two timer bars, and
 * spawns hearts from two coroutines, one per side. Each heart reports contact through
 * DragHeartTriggerCallback, which pairs it with a fusable heart from the other side, destroys
 * both, shows a fusion effect and counts the fusion in the shared extraPoint. AnimationEnd can be
 * reached from the blue timer, the skip buttons or a delayed call after the final fusion. It
 * restores the drag threshold and moves to the result scene in Save mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using WELROFEN.Model;
using WELROFEN.View;
using WELROFEN.Define;
using WELROFEN.Util;

namespace WELROFEN.Controller
{
    public class AnimationController : BaseController
    {
        [SerializeField] private TimeBarView pinkGaugeTimerView;
        [SerializeField] private TimeBarView blueGaugeTimerView;
        [SerializeField] private GameObject dragHeartPrefab;
        /// <summary>
        /// One sprite per heart colour; a heart's colour is its index in this array, drawn from 0
        /// to Length-1.
        /// </summary>
        [SerializeField] private Sprite[] dragHeartSprite;
        /// <summary>
        /// Spawn areas: index 0 for the upper side, index 1 for the lower side.
        /// </summary>
        [SerializeField] private Collider2D[] colliders;
        [SerializeField] private RectTransform dragHeartContainer;
        [SerializeField] private GameObject heartFusionEffect;
        /// <summary>
        /// Indexed by HeartFusionColor values, so it needs six entries in that enum's order.
        /// </summary>
        [SerializeField] private Sprite[] heartFusionSprite;
        [SerializeField] private GameObject tutorialObject;
        [SerializeField] private RectTransform skipL;
        [SerializeField] private RectTransform skipR;
        [SerializeField] private Button skipLButton;
        [SerializeField] private Button skipRButton;
        [SerializeField] private float animationTime = 7f;
        [SerializeField] private float waitTimeBetweenDragHearts = 0.5f;
        /// <summary>
        /// Hearts per side; two sides give 6 hearts and at most 3 fusions, since each fusion takes
        /// one heart from each side.
        /// </summary>
        private int dragHeartsNumber = 3;

        /// <summary>
        /// Horizontal anchored offset of the skip buttons when ViewUtil.IsIphoneX() is true: the
        /// left button moves to -270 and the right to +270.
        /// </summary>
        const float iPhoneXSkipXPosition = 270;

        private float advanceAmount;
        private List<DragHeart> dragHeartList;
        private int defaultPixelDragThreshold;

        public enum HeartFusionColor
        {
            Blue,
            Pink,
            Yellow,
            Green,
            Orange,
            Purple,
        }

        private void Start()
        {
            defaultPixelDragThreshold = EventSystem.current.pixelDragThreshold;
            // Scales the drag threshold with screen density but never below the default. A default
            // of 10 at 320 dpi gives 20; a dpi of 0 gives 0, so 10 stays.
            EventSystem.current.pixelDragThreshold = Mathf.Max(defaultPixelDragThreshold, (int)(defaultPixelDragThreshold * Screen.dpi / 160f));

            if (ViewUtil.IsIphoneX())
            {
                skipL.anchoredPosition = new Vector2(-iPhoneXSkipXPosition, skipL.anchoredPosition.y);
                skipR.anchoredPosition = new Vector2(iPhoneXSkipXPosition, skipR.anchoredPosition.y);
            }

            // The mask stays up through the tutorial; StartAnimation hides it once hearts start
            // spawning.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            //BGMを停止
            SingletonMonoBehaviour<SoundController>.Instance.StopBGM(true);

            CommonController.ShowBackground(CommonController.Background.Animation);

            //場ワイプを実行
            CommonController.TransitionIn();

            //チュートリアルを表示
            tutorialObject.SetActive(true);

            //スタート
            Invoke("StartAnimation", 5f);
        }

        private void StartAnimation()
        {
            //チュートリアルを非表示
            tutorialObject.SetActive(false);

            //アニメーションを開始
            Input.multiTouchEnabled = true;

            // Resets the fusion count shared through BaseController, since a static keeps its
            // value from earlier rounds.
            extraPoint = 0;

            SingletonMonoBehaviour<SoundController>.Instance.SetBGMVolume(SingletonMonoBehaviour<SoundController>.Instance.defaultNormalBGMVolume);
            SingletonMonoBehaviour<SoundController>.Instance.PlayBGM(BGMEnum.AnimationBGM, false, false);

            // Only the blue bar ends the scene; the pink bar runs for the same time with no end
            // action.
            blueGaugeTimerView.TimeBarStart(animationTime, AnimationEnd);
            pinkGaugeTimerView.TimeBarStart(animationTime, null);

            // Created before the spawn coroutines start, since they add to it and the trigger
            // callback searches it.
            dragHeartList = new List<DragHeart>();

            // Both sides spawn together; with the default wait, hearts appear at 0, 0.5 and 1
            // seconds.
            StartCoroutine(InitDragHearts(true));
            StartCoroutine(InitDragHearts(false));

            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        //Animationが終了した時に呼ばれる処理
        private void AnimationEnd()
        {
            // A timer end or skip during the wait after the last fusion cancels that pending end.
            CancelInvoke("AnimationEnd");
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            blueGaugeTimerView.TimeBarStop();
            pinkGaugeTimerView.TimeBarStop();

            EventSystem.current.pixelDragThreshold = defaultPixelDragThreshold;

            // resultMode and extraPoint are BaseController statics, so they outlive this scene for
            // the next controller to read.
            resultMode = ResultController.ResultMode.Save;

            CommonController.TransitionOut(AppDefine.SceneEnum.AnimationScene, AppDefine.SceneEnum.ResultScene);
        }

        //画面をクリックしてきた時
        public void Skip()
        {
            // Disables both skip buttons at once so a second tap cannot run AnimationEnd again.
            skipLButton.interactable = skipLButton.enabled = skipRButton.interactable = skipRButton.enabled = false;
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6, false, false);
            AnimationEnd();
        }

        private IEnumerator InitDragHearts(bool isUp)
        {
            var bounds = colliders[isUp ? 0 : 1].bounds;

            for (int i = 0; i < dragHeartsNumber; i++)
            {
                var go = Instantiate(dragHeartPrefab);
                go.transform.SetParent(dragHeartContainer, false);
                go.transform.position = RandomPointInBounds(bounds);
                // DragHeart must sit on a direct child of the prefab root, because fusion destroys
                // its parent object.
                var dh = go.GetComponentInChildren<DragHeart>();
                // Integer Range excludes the maximum: with 3 sprites, the colour is 0, 1 or 2.
                var color = UnityEngine.Random.Range(0, dragHeartSprite.Length);
                dh.Init(dragHeartSprite[color], color, (DragHeart other) => DragHeartTriggerCallback(other), isUp);

                dragHeartList.Add(dh);

                go.SetActive(true);

                yield return new WaitForSeconds(waitTimeBetweenDragHearts);
            }
        }

        private static Vector3 RandomPointInBounds(Bounds bounds)
        {
            // Each axis is drawn independently between the box's min and max, so the point lies
            // inside the box.
            return new Vector3(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
                UnityEngine.Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        private void DragHeartTriggerCallback(DragHeart other)
        {
            var dh = CheckHeartFusion(other);
            if (dh != null)
            {
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_7, false, false);
                var sprite = GetHeartFusionSprite(dh, other);
                // Removing both from the list first keeps later searches from matching hearts
                // whose Destroy takes effect only at frame end.
                dragHeartList.Remove(dh);
                dragHeartList.Remove(other);
                Destroy(dh.transform.parent.gameObject);
                Destroy(other.transform.parent.gameObject);

                var go = Instantiate(heartFusionEffect);
                go.transform.SetParent(dragHeartContainer, false);
                go.GetComponentInChildren<Image>().sprite = sprite;
                // The effect shows at the world origin rather than where the hearts met, and
                // Destroy removes it after 2 seconds.
                go.transform.position = Vector3.zero;
                go.SetActive(true);
                Destroy(go, 2f);

                extraPoint++;

                // After the last pair fuses, the scene ends 2 seconds later, once the fusion
                // effect has played. The list is also empty while hearts are still to spawn, so
                // every pair must have fused.
                if (dragHeartList.Count == 0 && extraPoint == dragHeartsNumber)
                {
                    Invoke("AnimationEnd", 2f);
                }
            }
        }
        private DragHeart CheckHeartFusion(DragHeart other)
        {
            // Returns the first listed heart from the other side whose canFusion is set, so list
            // order decides the partner when several qualify.
            foreach (DragHeart dh in dragHeartList)
            {
                if (dh != other && dh.canFusion && dh.isUp != other.isUp)
                {
                    Debug.Log("Heart Fusion");
                    return dh;
                }
            }
            return null;
        }

        /// <summary>
        /// The pair is put in DragHeartColor order first, so Pink and Blue give Purple whichever
        /// heart touched first.
        /// </summary>
        private Sprite GetHeartFusionSprite(DragHeart dh, DragHeart other)
        {
            // Swaps so dh holds the lower colour, halving the cases to check.
            if (dh.color > other.color) { var first = other; other = dh; dh = first; }
            if (dh.color == DragHeart.DragHeartColor.Pink && other.color == DragHeart.DragHeartColor.Pink)
            {
                return heartFusionSprite[((int)HeartFusionColor.Pink)];
            }
            else if (dh.color == DragHeart.DragHeartColor.Pink && other.color == DragHeart.DragHeartColor.Blue)
            {
                return heartFusionSprite[((int)HeartFusionColor.Purple)];
            }
            else if (dh.color == DragHeart.DragHeartColor.Pink && other.color == DragHeart.DragHeartColor.Yellow)
            {
                return heartFusionSprite[((int)HeartFusionColor.Orange)];
            }
            else if (dh.color == DragHeart.DragHeartColor.Blue && other.color == DragHeart.DragHeartColor.Blue)
            {
                return heartFusionSprite[((int)HeartFusionColor.Blue)];
            }
            else if (dh.color == DragHeart.DragHeartColor.Blue && other.color == DragHeart.DragHeartColor.Yellow)
            {
                return heartFusionSprite[((int)HeartFusionColor.Green)];
            }
            else if (dh.color == DragHeart.DragHeartColor.Yellow && other.color == DragHeart.DragHeartColor.Yellow)
            {
                return heartFusionSprite[((int)HeartFusionColor.Yellow)];
            }

            // Any pair not matched above gets the Pink fusion sprite.
            return heartFusionSprite[((int)HeartFusionColor.Pink)];
        }

    }
}
