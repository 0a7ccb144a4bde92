// TitleScene as its scene file would hold it: TitleController and TitleView, the before and after
// button groups, the info popup with its links and the delete-data button, the SNS and debug buttons.
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the title screen in code and hands its parts to TitleController and TitleView under
    /// string keys; any key read back with Kit.Get, as in the hiding loop and in Link, must be
    /// spelled exactly as it was stored with Kit.Set.
    /// </summary>
    public static class TitleSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("TitleCanvas");
            Transform root = canvas.transform;
            // The controller and view go on the canvas object itself and are made before any
            // button, since every button and link below is bound to a handler of this controller.
            TitleController c = root.gameObject.AddComponent<TitleController>();
            TitleView v = root.gameObject.AddComponent<TitleView>();
            Kit.Set(c, "view", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });
            Kit.Image("TitleLogo", root, "TitleLogo");

            Transform before = Kit.Obj("BeforeButtonGroup", root).transform;
            Kit.Set(v, "beforeButtonGroup", before.gameObject);
            Kit.Set(v, "beforeStartButton", Kit.Button("StartButton", before, c.OnStartButtonClick));
            Kit.Set(v, "beforeStartButtonAnim", Kit.Image("StartButtonPressed", before, "StartButtonPressed").gameObject);
            // Each group gets its own start and info buttons, wired to the same handlers, so
            // either group's copy does the same thing when clicked.
            Kit.Set(v, "beforeInfoButtonAnimation", Kit.Anim(Kit.Button("InfoButton", before, c.OnInfoButtonClick).gameObject, "NormalButtonAnimation"));

            Transform after = Kit.Obj("AfterButtonGroup", root).transform;
            Kit.Set(v, "afterButtonGroup", after.gameObject);
            // Only the after group gets an Animator of its own; the before group has none.
            Kit.Set(v, "buttonAppearAnimation", after.gameObject.AddComponent<Animator>());
            Kit.Set(v, "afterStartButton", Kit.Button("StartButton", after, c.OnStartButtonClick));
            Kit.Set(v, "afterStartButtonAnim", Kit.Image("StartButtonPressed", after, "StartButtonPressed").gameObject);
            Kit.Set(v, "marriageButton", Kit.Button("MarriageButton", after, c.OnMariageButtonClick));
            Kit.Set(v, "marriageButtonAnim", Kit.Image("MarriageButtonPressed", after, "MarriageButtonPressed").gameObject);
            Kit.Set(v, "afterInfoButtonAnimation", Kit.Anim(Kit.Button("InfoButton", after, c.OnInfoButtonClick).gameObject, "NormalButtonAnimation"));
            Kit.Set(v, "listButtonAnimation", Kit.Anim(Kit.Button("ListButton", after, c.OnListButtonClick).gameObject, "NormalButtonAnimation"));
            // The three pressed-look images start hidden; each key here must match one stored
            // above as a GameObject.
            foreach (string hidden in new[] { "beforeStartButtonAnim", "afterStartButtonAnim", "marriageButtonAnim" })
            {
                Kit.Get<GameObject>(v, hidden).SetActive(false);
            }

            // The SNS and debug buttons hang straight off the canvas root, so switching either
            // button group on or off does not affect them.
            Kit.Set(v, "twitterButtonAnimation", Kit.Anim(Kit.Button("TwitterButton", root, c.OnTwitterButtonClick).gameObject, "SnsButtonAnimation"));
            Kit.Set(v, "instaButtonAnimation", Kit.Anim(Kit.Button("InstaButton", root, c.OnInstaButtonClick).gameObject, "SnsButtonAnimation"));
            Kit.Set(v, "lineButtonAnimation", Kit.Anim(Kit.Button("LineButton", root, c.OnLineButtonClick).gameObject, "SnsButtonAnimation"));
            Kit.Button("DebugAnimationButton", root, c.OnDebugAnimationButtonClick);

            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            // The shade panel goes to the controller, while the popup inside it and the popup's
            // parts go to the view.
            Kit.Set(c, "popupPanel", panel);
            Transform popup = Kit.Image("InfoPopup", panel.transform, "LongPopup").transform;
            Kit.Set(v, "infoPopupView", popup.gameObject);
            Kit.Set(v, "popupAnimation", Kit.Anim(popup.gameObject, "ShowLongPopup"));
            Kit.Text("InfoText", popup, "How to play, credits and links");
            Link(v, "sns", "SnsText", popup, c.OnSnsTextPointerDown, c.OnSnsTextPointerUp, c.OnSnsTextPointerClick);
            Link(v, "link1", "Link1Text", popup, c.OnLink1TextPointerDown, c.OnLink1TextPointerUp, c.OnLink1TextPointerClick);
            // The second link's click goes to the handler the controller names
            // OnLin2TextPointerClick.
            Link(v, "link2", "Link2Text", popup, c.OnLink2TextPointerDown, c.OnLink2TextPointerUp, c.OnLin2TextPointerClick);
            Kit.Button("DeleteDataButton", popup, c.OnDeleteDataButtonClick);
            Kit.Button("CloseInfoButton", popup, c.OnCloseInfoButtonClick);
            // The panel is switched off last, after everything inside it is made and stored, so
            // the popup, its links and its buttons all start hidden with it.
            panel.SetActive(false);
        }

        // A link text: Text plus the pointer target, with its pressed-look image child (hidden).
        private static void Link(TitleView v, string field, string name, Transform parent, System.Action down, System.Action up, System.Action click)
        {
            // The Text goes on the pointer target's own object, so one object both takes the
            // presses and shows the words.
            PointerTarget p = Kit.Pointer(name, parent, down, up, click);
            Text t = p.gameObject.AddComponent<Text>();
            // "SnsText" gets an empty text; other names lose "Text", so "Link1Text" shows "Link1".
            t.text = name == "SnsText" ? "" : name.Replace("Text", "");
            // The keys are built from field, so "link1" stores "link1Text" and "link1TextImage".
            Kit.Set(v, field + "Text", t);
            // The pressed-look image is a child of the link, named for example "Link1TextPressed",
            // and is hidden on the next line.
            Kit.Set(v, field + "TextImage", Kit.Image(name + "Pressed", p.transform, "LinkPressed"));
            Kit.Get<Image>(v, field + "TextImage").gameObject.SetActive(false);
        }
    }
}
