// MainScene as its scene file would hold it: MainController and MainView, the scene buttons and the
// info and SNS popups.
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the main scene: the controller and view on the canvas object, seven buttons wired
    /// straight to controller handlers, and an overlay with an info popup and an SNS popup.
    /// </summary>
    public static class MainSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("MainCanvas");
            Transform root = canvas.transform;
            MainController c = root.gameObject.AddComponent<MainController>();
            MainView v = root.gameObject.AddComponent<MainView>();
            Kit.Set(c, "mainView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            // Each button gets its handler when it is created; none of these buttons is stored on
            // the view or the controller.
            Kit.Button("NextTryButton", root, c.OnNextTryButtonClick);
            Kit.Button("ListButton", root, c.OnListButtonClick);
            Kit.Button("MariageButton", root, c.OnMariageButtonClick);
            Kit.Button("InfoButton", root, c.OnInfoButtonClick);
            Kit.Button("TwitterButton", root, c.OnTwitterButtonClick);
            Kit.Button("LineButton", root, c.OnLineButtonClick);
            Kit.Button("InstaButton", root, c.OnInstaButtonClick);

            // Both popups sit directly under the shade panel, which the controller receives as
            // popupPanel; only the popups go to the view.
            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            Kit.Set(c, "popupPanel", panel);
            GameObject info = Kit.Image("InfoPopup", panel.transform, "InfoPopup").gameObject;
            Kit.Text("InfoText", info.transform, "How to play");
            Kit.Button("InfoCloseButton", info.transform, c.OnInfoCloseButtonClick);
            Kit.Set(v, "infoPopupView", info);
            GameObject sns = Kit.Image("SnsPopup", panel.transform, "SnsPopup").gameObject;
            Kit.Text("SnsText", sns.transform, "Share on SNS");
            Kit.Button("SnsCloseButton", sns.transform, c.OnSnsPopupViewCloseButtonClick);
            Kit.Set(v, "snsPopupView", sns);
            // All three start inactive, and each popup is inactive on its own, so activating the
            // panel alone reveals neither popup.
            info.SetActive(false);
            sns.SetActive(false);
            panel.SetActive(false);
        }
    }
}
