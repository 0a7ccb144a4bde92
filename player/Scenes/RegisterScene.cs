// RegisterScene as its scene file would hold it: RegisterController and RegisterView, the overlay with
// the name popup (NameInput, the OK button RegisterButton, RegisterConfirmButton) and the confirm popup.
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the register scene: the controller and view on the canvas, and an overlay whose frame
    /// holds the name popup and the confirmation popup.
    /// </summary>
    public static class RegisterSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("RegisterCanvas");
            Transform root = canvas.transform;
            RegisterController c = root.gameObject.AddComponent<RegisterController>();
            RegisterView v = root.gameObject.AddComponent<RegisterView>();
            Kit.Set(c, "registerView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            Kit.Set(c, "popupPanel", panel);
            Transform frame = Kit.Obj("PopupFrame", panel.transform).transform;
            Kit.Set(v, "popupAnimation", Kit.Anim(frame.gameObject, "ShowNormalPopup"));

            GameObject popup = Kit.Image("RegisterPopup", frame, "NormalPopup").gameObject;
            Kit.Set(v, "registerPopupView", popup);
            Kit.Text("RegisterText", popup.transform, "Name this result");
            // The input's callback ignores the entered string and calls OnEndEdit with no
            // arguments.
            Kit.Set(v, "nameInputField", Kit.Input("NameInput", popup.transform, name => c.OnEndEdit()));
            // RegisterButton is the OK button: it is stored as okButton and given
            // NormalButtonAnimation, and RegisterConfirmButton gets the same animation name.
            Button ok = Kit.Button("RegisterButton", popup.transform, c.OnRegisterButtonClick);
            Kit.Set(v, "okButton", ok);
            Kit.Set(v, "registerButtonAnimation", Kit.Anim(ok.gameObject, "NormalButtonAnimation"));
            Button skip = Kit.Button("RegisterConfirmButton", popup.transform, c.OnRegisterConfirmButtonClick);
            Kit.Set(v, "registerConfirmButtonAnimation", Kit.Anim(skip.gameObject, "NormalButtonAnimation"));

            GameObject confirm = Kit.Image("RegisterConfirmPopup", frame, "NormalPopup").gameObject;
            Kit.Text("RegisterConfirmText", confirm.transform, "Registered");
            Kit.Set(v, "registerConfirmPopupView", confirm);
            // The confirm popup, the name popup and the panel all start inactive; each popup is
            // inactive on its own, so activating the panel shows neither.
            confirm.SetActive(false);
            popup.SetActive(false);
            panel.SetActive(false);
        }
    }
}
