// ResultScene as its scene file would hold it: ResultController and ResultView, the rate, comment and
// text results, the three status bars, the button groups, the result info popup, and the overlay whose
// frame holds the confirm (with the rewarded-ad OK button), advice, SNS and internet popups.
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the result scene: the rate and effects, three status bars, button groups, an info
    /// popup outside the overlay, four popups in the overlay frame, and timing values on the view.
    /// </summary>
    public static class ResultSceneBuilder
    {
        /// <summary>
        /// Suffixes for the four-sprite arrays; their order fixes each array's index, so for
        /// example index 2 is Female.
        /// </summary>
        private static readonly string[] Looks = { "Male", "MaleWithMale", "Female", "FemaleWithFemale" };

        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("ResultCanvas");
            Transform root = canvas.transform;
            ResultController c = root.gameObject.AddComponent<ResultController>();
            ResultView v = root.gameObject.AddComponent<ResultView>();
            Kit.Set(c, "resultView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            Transform rate = Kit.Obj("LoveRate", root).transform;
            // The hearts and the rate text go to the view; the percent sign keeps the text given
            // here.
            Kit.Set(v, "leftHeart", Kit.Image("LeftHeart", rate));
            Kit.Set(v, "loveRateText", Kit.Text("LoveRateText", rate));
            Kit.Text("PercentSign", rate, "%");
            Kit.Set(v, "rightHeart", Kit.Image("RightHeart", rate));
            // Hidden deactivates and returns the same object, so each effect is hidden and stored
            // in one expression.
            Kit.Set(v, "percentEffect", Hidden(Kit.Image("PercentEffect", rate, "PercentEffect").gameObject));
            Kit.Set(v, "heartEffect", Hidden(Kit.Image("HeartEffect", rate, "HeartEffect").gameObject));
            Kit.Set(v, "commentText", Kit.Text("CommentText", root));
            // One Bar per name; each fills view fields whose names start with that name, for
            // example enthusiasmBarView.
            foreach (string bar in new[] { "enthusiasm", "leader", "bed" })
            {
                Bar(v, bar, root);
            }
            Kit.Text("MaturityLabel", root, "Maturity");
            Kit.Set(v, "speedText", Kit.Text("SpeedText", root));
            Kit.Text("TroubleWindLabel", root, "Trouble wind");
            Kit.Set(v, "forecastText", Kit.Text("ForecastText", root));
            // hearts, balloon and barColor each get four sprites named by their prefix plus a
            // Looks entry: HeartMale, HeartMaleWithMale, HeartFemale, HeartFemaleWithFemale.
            Kit.Set(v, "hearts", Sprites("Heart"));
            Kit.Set(v, "balloon", Sprites("Balloon"));
            Kit.Set(v, "barColor", Sprites("Bar"));

            Kit.Button("AdviceButton", root, c.OnAdvicePopupViewButtonClick);
            // The info button and the info popup's close button call ShowResultPopup and
            // HideResultPopup.
            Kit.Button("ResultInfoButton", root, c.ShowResultPopup);
            Kit.Set(v, "resultListGroup", Group("ResultListGroup", root, "ListButton", c.OnListButtonClick));
            Kit.Set(v, "homeGroup", Group("HomeGroup", root, "HomeButton", c.OnHomeButtonClick));
            GameObject save = Group("SaveGroup", root, "SaveButton", c.OnSaveButtonClick);
            // GetChild(0) is the SaveButton, the only child Group adds; the animation goes on the
            // button, and the group object goes to saveGroup.
            Kit.Set(v, "saveButtonAnimation", Kit.Anim(save.transform.GetChild(0).gameObject, "NormalButtonAnimation"));
            Kit.Set(v, "saveGroup", save);
            Kit.Set(v, "nextGroup", Group("NextGroup", root, "NextTryButton", c.OnNextTryButtonClick));
            GameObject sns = Kit.Obj("SnsGroup", root);
            Kit.Set(v, "snsGroup", sns);
            Kit.Set(v, "twitterButtonAnimation", Sns("TwitterButton", sns.transform, c.OnTwitterButtonClick));
            Kit.Set(v, "instaButtonAnimation", Sns("InstaButton", sns.transform, c.OnInstaButtonClick));
            Kit.Set(v, "lineButtonAnimation", Sns("LineButton", sns.transform, c.OnLineButtonClick));

            // The info popup is a direct child of the root, not of the overlay, so it can show
            // without the panel; the controller receives it already hidden.
            GameObject info = Kit.Image("ResultInfoPopup", root, "ResultInfoPopup").gameObject;
            Kit.Text("ResultInfoText", info.transform, "How the result is read");
            Kit.Button("ResultInfoCloseButton", info.transform, c.HideResultPopup);
            Kit.Set(c, "resultInfoPopup", Hidden(info));

            // The overlay (PrepareAds turns its Image off and parks the confirm popup aside) and the frame.
            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            Kit.Set(c, "popupPanel", panel);
            Transform frame = Kit.Obj("PopupFrame", panel.transform).transform;
            Kit.Set(v, "popupAnimation", Kit.Anim(frame.gameObject, "ShowNormalPopup"));

            // The confirm, advice, SNS and internet popups share the frame, and each starts hidden
            // through Popup.
            Transform confirm = Popup(v, "confirmPopupView", "ConfirmPopup", frame, "Save this result?");
            Button ok = Kit.Button("ConfirmOkButton", confirm, c.OnConfirmPopupViewOkButtonClick);
            Kit.Set(v, "confirmPopupOkButton", ok);
            // The OK and ad buttons both start hidden; the ad click runs PlayButton.Show, and the
            // controller receives that PlayButton as adsButton.
            Hidden(ok.gameObject);
            Button ad = Kit.Button("ConfirmAdButton", confirm, null);
            PlayButton play = ad.gameObject.AddComponent<PlayButton>();
            ad.onClick.AddListener(play.Show);
            Kit.Set(c, "adsButton", play);
            Kit.Set(v, "confirmPopupOkAdButton", ad);
            Hidden(ad.gameObject);
            Kit.Button("ConfirmCloseButton", confirm, c.OnConfirmPopupViewCloseButtonClick);

            Transform advice = Popup(v, "advicePopupView", "AdvicePopup", frame, "Advice");
            // AdvicePopup sits on the advice popup object and receives its text; the controller
            // gets the component and the view gets the object.
            AdvicePopup advicePopup = advice.gameObject.AddComponent<AdvicePopup>();
            Kit.Set(advicePopup, "adviceText", Kit.Text("AdviceText", advice));
            Kit.Set(c, "advicePopup", advicePopup);
            Kit.Button("AdviceOkButton", advice, c.OnAdvicePopupViewOkButtonClick);

            Transform snsPopup = Popup(v, "snsPopupView", "SnsPopup", frame, "Share on SNS");
            Kit.Set(v, "twitterPopupButtonAnimation", Sns("PopupTwitterButton", snsPopup, c.OnPopupTwitterButtonClick));
            Kit.Set(v, "instaPopupButtonAnimation", Sns("PopupInstaButton", snsPopup, c.OnPopupInstaButtonClick));
            Kit.Set(v, "linePopupButtonAnimation", Sns("PopupLineButton", snsPopup, c.OnPopupLineButtonClick));
            Kit.Button("SnsCloseButton", snsPopup, c.OnSnsPopupViewCloseButtonClick);

            Transform internet = Popup(v, "internetPopupView", "InternetPopup", frame, "No internet connection");
            Kit.Button("InternetOkButton", internet, c.OnInternetPopupViewOkButtonClick);
            // Only the panel is switched off here; the popups inside it were hidden as they were
            // built.
            panel.SetActive(false);

            // Short UX waits (seconds) of the staged reveal.
            foreach (string wait in new[] { "waitTimeBeforePercentEffect", "waitTimeBeforeFirstHeartEffect", "waitTimeBeforeSecondHeartEffect",
                "waitTimeBeforeThirdHeartEffect", "waitTimeBeforeComment", "waitTimeBeforeEnthusiasm", "waitTimeBeforeLeader",
                "waitTimeBeforeBed", "waitTimeBeforeMaturity", "waitTimeBeforeTroubleWind" })
            {
                Kit.Set(v, wait, 0.3f);
            }
            Kit.Set(v, "percentEffectDurationTime", 0.5f);
            Kit.Set(v, "barProgressTime", 0.5f);
            Kit.Set(v, "scaleProgressTime", 0.5f);
        }

        /// <summary>
        /// Deactivates its argument and returns it, so it can be used inline.
        /// </summary>
        private static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The array length follows Looks, so adding a suffix adds an entry to all three sprite
        /// arrays.
        /// </summary>
        private static Sprite[] Sprites(string what)
        {
            Sprite[] s = new Sprite[Looks.Length];
            for (int i = 0; i < s.Length; i++)
            {
                s[i] = Kit.Sprite(what + Looks[i]);
            }
            return s;
        }

        /// <summary>
        /// The button is the group's first and only child, which the save group's GetChild(0)
        /// relies on.
        /// </summary>
        private static GameObject Group(string name, Transform parent, string button, UnityEngine.Events.UnityAction onClick)
        {
            GameObject g = Kit.Obj(name, parent);
            Kit.Button(button, g.transform, onClick);
            return g;
        }

        private static Animation Sns(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            return Kit.Anim(Kit.Button(name, parent, onClick).gameObject, "SnsButtonAnimation");
        }

        /// <summary>
        /// The popup object is hidden before the view receives it; its transform is returned so
        /// buttons can be added.
        /// </summary>
        private static Transform Popup(ResultView v, string field, string name, Transform frame, string text)
        {
            GameObject p = Kit.Image(name, frame, "NormalPopup").gameObject;
            Kit.Text(name + "Text", p.transform, text);
            Kit.Set(v, field, Hidden(p));
            return p.transform;
        }

        // One status bar: the balloons of both sides, the slider with its back and fore bars, the two numbers.
        private static void Bar(ResultView v, string bar, Transform parent)
        {
            // For bar "enthusiasm": name Enthusiasm, object EnthusiasmBar, and view fields
            // enthusiasmBarView, enthusiasmLeftHeart, enthusiasmBackBar, enthusiasmForeBar and
            // enthusiasmRightHeart.
            string name = char.ToUpperInvariant(bar[0]) + bar.Substring(1);
            ResultStatusBarView view = Kit.Obj<ResultStatusBarView>(name + "Bar", parent);
            Transform t = view.transform;
            Kit.Set(v, bar + "BarView", view);
            // The left and right balloon images go to this bar's LeftHeart and RightHeart fields
            // on ResultView.
            Kit.Set(v, bar + "LeftHeart", Kit.Image("LeftBalloon", t));
            Slider slider = Kit.Obj<Slider>("Slider", t);
            // The slider goes to the bar's own view, while its back and fore bars, children of the
            // slider, go to ResultView.
            Kit.Set(view, "slider", slider);
            Kit.Set(v, bar + "BackBar", Kit.Image("BackBar", slider.transform));
            Kit.Set(v, bar + "ForeBar", Kit.Image("ForeBar", slider.transform));
            Kit.Set(v, bar + "RightHeart", Kit.Image("RightBalloon", t));
            // Each number circle holds its text as a child; the bar view receives both the circle
            // object and the text.
            Image mine = Kit.Image("MyNumberImage", t, "NumberCircle");
            Kit.Set(view, "myNumberImage", mine.gameObject);
            Kit.Set(view, "myNumberText", Kit.Text("MyNumberText", mine.transform));
            Image partner = Kit.Image("PartnerNumberImage", t, "NumberCircle");
            Kit.Set(view, "partnerNumberImage", partner.gameObject);
            Kit.Set(view, "partnerNumberText", Kit.Text("PartnerNumberText", partner.transform));
        }
    }
}
