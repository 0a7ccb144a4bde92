// ListScene as its scene file would hold it: ListController and ListView, the sort button with its three
// labels, the counts, the scroll content and the parking parent of rows left out by the sort, the
// empty-list image, the navigation and SNS buttons, the SNS popup, the interstitial ad button, and the
// row prefab (ListItemView with its genders, texts, lock buttons, swipe surface and delete group).
using UnityEngine;
using UnityEngine.UI;
using Alice.Manager.Common;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the list scene's object tree and hands each part to ListController or ListView
    /// through Kit.Set under a field name given as a string, so those strings have to match the two
    /// classes' field names.
    /// </summary>
    public static class ListSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("ListCanvas");
            Transform root = canvas.transform;
            // The controller and the view both sit on the canvas object; the controller receives
            // the view and a one-element array holding this canvas's scaler.
            ListController c = root.gameObject.AddComponent<ListController>();
            ListView v = root.gameObject.AddComponent<ListView>();
            Kit.Set(c, "listView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            // Sort clicks go to OnSort; the three label images are children of the button, so
            // anything done to the button's object also applies to them.
            Transform sort = Kit.Button("SortButton", root, c.OnSort).transform;
            Kit.Set(v, "registrationImage", Kit.Image("SortByRegistration", sort, "SortByRegistration"));
            Kit.Set(v, "rateImage", Kit.Image("SortByMatch", sort, "SortByMatch"));
            Kit.Set(v, "lockImage", Kit.Image("SortLockedOnly", sort, "SortLockedOnly"));
            // Counts holds two fixed labels and four value texts; only the value texts are handed
            // to the view, and the labels keep the text given here.
            Transform counts = Kit.Obj("Counts", root).transform;
            Kit.Text("LockLabel", counts, "Locked");
            Kit.Set(v, "lockText", Kit.Text("LockText", counts));
            Kit.Set(v, "lockMaxText", Kit.Text("LockMaxText", counts));
            Kit.Text("NumLabel", counts, "Saved");
            Kit.Set(v, "numText", Kit.Text("NumText", counts));
            Kit.Set(v, "numMaxText", Kit.Text("NumMaxText", counts));

            Transform view = Kit.Obj("ScrollView", root).transform;
            // Content is nested under Viewport under ScrollView; the ScrollRect points at Content,
            // and the view receives the same rect as scrollViewContent.
            RectTransform content = Kit.Obj("Content", Kit.Obj("Viewport", view).transform).GetComponent<RectTransform>();
            view.gameObject.AddComponent<ScrollRect>().content = content;
            Kit.Set(v, "scrollViewContent", content);
            Kit.Set(v, "noListTextImage", Kit.Image("NoListTextImage", root, "NoSavedResults"));
            // Reads the image back from the view's field and deactivates it, so the empty-list
            // image starts hidden.
            Kit.Get<Image>(v, "noListTextImage").gameObject.SetActive(false);

            Kit.Button("NextTryButton", root, c.OnNextTryButtonClick);
            Kit.Button("HomeButton", root, c.OnHomeButtonClick);
            // Sns returns the Animation on each button, and the view keeps one per button; clicks
            // still go straight to the controller's handlers.
            Kit.Set(v, "twitterButtonAnimation", Sns("TwitterButton", root, c.OnTwitterButtonClick));
            Kit.Set(v, "instaButtonAnimation", Sns("InstaButton", root, c.OnInstaButtonClick));
            Kit.Set(v, "lineButtonAnimation", Sns("LineButton", root, c.OnLineButtonClick));
            // Created with no listener: the PlayButtonInterstitial component has to exist on the
            // button's own object before its Show can become the click handler.
            Button interstitial = Kit.Button("InterstitialButton", root, null);
            interstitial.onClick.AddListener(interstitial.gameObject.AddComponent<PlayButtonInterstitial>().Show);

            // The shade Image is the overlay root the controller receives; PopupFrame inside it
            // carries the ShowNormalPopup animation and holds the SNS popup.
            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            Kit.Set(c, "popupPanel", panel);
            Transform frame = Kit.Obj("PopupFrame", panel.transform).transform;
            Kit.Set(v, "popupAnimation", Kit.Anim(frame.gameObject, "ShowNormalPopup"));
            GameObject sns = Kit.Image("SnsPopup", frame, "NormalPopup").gameObject;
            Kit.Set(v, "snsPopupView", sns);
            Kit.Text("SnsPopupText", sns.transform, "Share on SNS");
            Kit.Set(v, "twitterPopupButtonAnimation", Sns("PopupTwitterButton", sns.transform, c.OnPopupTwitterButtonClick));
            Kit.Set(v, "instaPopupButtonAnimation", Sns("PopupInstaButton", sns.transform, c.OnPopupInstaButtonClick));
            Kit.Set(v, "linePopupButtonAnimation", Sns("PopupLineButton", sns.transform, c.OnPopupLineButtonClick));
            Kit.Button("SnsCloseButton", sns.transform, c.OnSnsPopupViewCloseButtonClick);
            // The SNS popup is inactive in its own right as well as under the inactive panel, so
            // activating the panel alone does not show it.
            sns.SetActive(false);
            panel.SetActive(false);

            // Parking and Prefabs are made with false as Kit.Obj's third argument, unlike the
            // visible parts; the view receives Parking's rect as tmpParent.
            Kit.Set(v, "tmpParent", Kit.Obj("Parking", root, false).GetComponent<RectTransform>());
            Transform prefabs = Kit.Obj("Prefabs", root, false).transform;
            Kit.Set(v, "listItemViewPrefab", Row(prefabs));
        }

        private static Animation Sns(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            return Kit.Anim(Kit.Button(name, parent, onClick).gameObject, "SnsButtonAnimation");
        }

        // The row prefab. ListItemView.SetUI switches its parts on and off and adds the button listeners.
        private static ListItemView Row(Transform parent)
        {
            // The row is a ListItemView on a new object under Prefabs; every part below is its
            // child and is handed to it by field name.
            ListItemView row = Kit.Obj<ListItemView>("ListItem", parent);
            Transform t = row.transform;
            // The delete Animator is added switched off, so it does not update on the template or
            // on its copies until something enables it.
            Animator remove = t.gameObject.AddComponent<Animator>();
            remove.enabled = false;
            Kit.Set(row, "deleteAnimator", remove);
            Kit.Set(row, "backgroundImage", Kit.Image("BackgroundImage", t, "RowBackground"));
            Kit.Set(row, "backgroundLockImage", Kit.Image("BackgroundLockImage", t, "RowLockedBackground"));
            // All six gender images start inactive.
            foreach (string part in new[] { "ownMaleImage", "ownFemaleImage", "otherMaleImage", "otherFemaleImage", "otherMaleImage2", "otherFemaleImage2" })
            {
                // The object name capitalises the field name, and the sprite name drops Image, Own
                // and Other: ownMaleImage gives object OwnMaleImage and sprite Male, and
                // otherFemaleImage2 gives OtherFemaleImage2 and Female2.
                string name = char.ToUpperInvariant(part[0]) + part.Substring(1);
                Image image = Kit.Image(name, t, name.Replace("Image", "").Replace("Own", "").Replace("Other", ""));
                Kit.Set(row, part, image);
                image.gameObject.SetActive(false);
            }
            Kit.Set(row, "nameText", Kit.Text("NameText", t));
            Kit.Set(row, "dateText", Kit.Text("DateText", t));
            Kit.Set(row, "scoreText", Kit.Text("ScoreText", t));
            Kit.Set(row, "viewButton", Kit.Button("ViewButton", t, null));
            // The swipe surface is an Image with a transparent sprite, because Unity UI raycasts
            // hit Graphic components; SwipeSurfaceManager sits on that object.
            SwipeSurfaceManager swipe = Kit.Image("SwipeSurface", t, "Transparent").gameObject.AddComponent<SwipeSurfaceManager>();
            Kit.Set(row, "swipeSurfaceManager", swipe);
            // DeleteButton is a child of DeleteGroup, so whatever DeleteButtonOnAnimation does to
            // the group also applies to the button.
            Animation group = Kit.Anim(Kit.Obj("DeleteGroup", t), "DeleteButtonOnAnimation");
            Kit.Set(row, "deleteGroupAnimation", group);
            Kit.Set(row, "deleteButton", Kit.Button("DeleteButton", group.transform, null));
            Kit.Set(row, "lockImage", Kit.Image("LockImage", t, "Locked"));
            Kit.Set(row, "unLockImage", Kit.Image("UnLockImage", t, "Unlocked"));
            Kit.Set(row, "lockButton", Kit.Button("LockButton", t, null));
            Kit.Set(row, "unlockButton", Kit.Button("UnlockButton", t, null));
            // The template is left inactive; the view receives it as listItemViewPrefab.
            row.gameObject.SetActive(false);
            return row;
        }
    }
}
