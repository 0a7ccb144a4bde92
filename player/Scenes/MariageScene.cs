// MariageScene as its scene file would hold it: MariageController and MariageView, the input group
// (date button, return button), the result (rate and comment), the list group (header date button,
// input button, the partner list with its scrollbar handle, title/next/home buttons), the overlay with
// the first, confirm (with the rewarded-ad OK button) and internet popups, the date picker with its
// background, and the partner row prefab.
using UnityEngine;
using UnityEngine.UI;
using Picker;
using WELROFEN.Controller;
using WELROFEN.View;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the marriage scene's tree and hands its parts to MariageController and MariageView by
    /// field-name strings, which have to match those classes' fields.
    /// </summary>
    public static class MariageSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("MariageCanvas");
            Transform root = canvas.transform;
            MariageController c = root.gameObject.AddComponent<MariageController>();
            MariageView v = root.gameObject.AddComponent<MariageView>();
            Kit.Set(c, "mariageView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            Transform input = Kit.Obj("InputGroup", root).transform;
            Kit.Set(v, "inputGroup", input.gameObject);
            Kit.Text("InputText", input, "Your birth date");
            // With an empty prefix, Date fills yearText, monthText and dayText with texts placed
            // under the input group's date button.
            Date(v, "", Kit.Button("DateButton", input, c.OnShowDatePicker).transform);
            Kit.Button("ReturnButton", input, c.OnReturnButtonClick);

            // The Animator is added disabled, so the result animation does not play until
            // something enables it.
            Animator result = Kit.Obj<Animator>("Result", root);
            result.enabled = false;
            Kit.Set(v, "resultAnimator", result);
            Kit.Set(v, "rateText", Kit.Text("RateText", result.transform));
            Kit.Text("PercentSign", result.transform, "%");
            Kit.Set(v, "commentText", Kit.Text("CommentText", result.transform));

            Transform list = Kit.Obj("ListGroup", root).transform;
            Kit.Set(v, "listGroup", list.gameObject);
            // Same handler as the input group's date button; the hearder prefix routes this
            // button's three texts to the hearder… fields.
            Date(v, "hearder", Kit.Button("DateButton", list, c.OnShowDatePicker).transform);
            Kit.Button("InputButton", list, c.OnInputButtonClick);
            Animator listAnimator = Kit.Obj<Animator>("PartnerList", list);
            listAnimator.enabled = false;
            Kit.Set(v, "listAnimator", listAnimator);
            Kit.Text("YoungerLabel", listAnimator.transform, "Younger");
            Kit.Text("OlderLabel", listAnimator.transform, "Older");
            Transform view = Kit.Obj("ScrollView", listAnimator.transform).transform;
            RectTransform content = Kit.Obj("Content", Kit.Obj("Viewport", view).transform).GetComponent<RectTransform>();
            view.gameObject.AddComponent<ScrollRect>().content = content;
            Kit.Set(v, "scrollViewContent", content);
            // The scrollbar object starts inactive and its handle component disabled; the view
            // receives the handle.
            GameObject scrollbar = Kit.Obj("Scrollbar", view);
            CustomVerticalScrollbarHandle handle = Kit.Obj<CustomVerticalScrollbarHandle>("Handle", scrollbar.transform);
            handle.enabled = false;
            Kit.Set(v, "handle", handle);
            scrollbar.SetActive(false);
            Kit.Button("TitleButton", list, c.OnTitleButtonClick);
            Kit.Button("NextTryButton", list, c.OnNextTryButtonClick);
            Kit.Button("HomeButton", list, c.OnHomeButtonClick);
            // The list group starts hidden, so the input group is what shows first.
            list.gameObject.SetActive(false);

            GameObject panel = Kit.Image("PopupPanel", root, "PopupShade").gameObject;
            Kit.Set(c, "popupPanel", panel);
            Transform frame = Kit.Obj("PopupFrame", panel.transform).transform;
            Kit.Set(v, "popupAnimation", Kit.Anim(frame.gameObject, "ShowNormalPopup"));
            // Each popup is built hidden inside the frame and stored on the view; its buttons are
            // added under the transform Popup returns.
            Transform first = Popup(v, "firstPopupView", "FirstPopup", frame, "Pick your birth date to read your marriage fortune");
            Kit.Button("FirstPopupOkButton", first, c.OnFirstPopupViewOkButtonClick);
            Transform confirm = Popup(v, "confirmPopupView", "ConfirmPopup", frame, "Read the marriage fortune for this date?");
            // The OK and rewarded-ad buttons are both stored and both start hidden, so neither
            // shows until one is activated; the ad click runs PlayButton2.Show, and the controller
            // receives that component as adsButton.
            Button ok = Kit.Button("ConfirmOkButton", confirm, c.OnConfirmPopupViewOkButtonClick);
            Kit.Set(v, "confirmPopupOkButton", ok);
            Button ad = Kit.Button("ConfirmAdButton", confirm, null);
            PlayButton2 play = ad.gameObject.AddComponent<PlayButton2>();
            ad.onClick.AddListener(play.Show);
            Kit.Set(c, "adsButton", play);
            Kit.Set(v, "confirmPopupOkAdButton", ad);
            ok.gameObject.SetActive(false);
            ad.gameObject.SetActive(false);
            Kit.Button("ConfirmCloseButton", confirm, c.OnConfirmPopupViewCloseButtonClick);
            Transform internet = Popup(v, "internetPopupView", "InternetPopup", frame, "No internet connection");
            Kit.Button("InternetOkButton", internet, c.OnInternetPopupViewOkButtonClick);
            // Only the panel is deactivated here; its popups were already hidden by Popup.
            panel.SetActive(false);

            // The date picker as in InputScene: the shade, and the picker (year, month, day columns) under its holder.
            GameObject background = Kit.Image("DatePickerBackground", root, "DatePickerShade").gameObject;
            // The shade behind the picker is a separate child of the root, handed to the
            // controller and hidden.
            Kit.Set(c, "datePickerBGObject", background);
            background.SetActive(false);
            // The holder is what gets hidden, so the picker inside keeps its own active flag and
            // shows once the holder is activated.
            GameObject holder = Kit.Obj("DatePickerHolder", root);
            ExampleDatePicker picker = Kit.Obj<ExampleDatePicker>("DatePicker", holder.transform);
            Kit.Set(c, "datePicker", picker);
            Kit.Set(v, "datePickerAnimation", Kit.Anim(picker.gameObject, "DatePickerAppears"));
            // The columns take positions 0, 1 and 2 in Year, Month, Day order; each is built by
            // InputSceneBuilder.Column and stored on the picker under the field name given.
            Kit.Set(picker, "m_DayPickerScrollRect", InputSceneBuilder.Column("Year", picker, 0, 107));
            Kit.Set(picker, "m_HourPickerScrollRect", InputSceneBuilder.Column("Month", picker, 1, 12));
            Kit.Set(picker, "m_MinutePickerScrollRect", InputSceneBuilder.Column("Day", picker, 2, 31));
            // The picker's Cancel and OK buttons call the controller's OnCancelDatePicker and
            // OnValidDatePicker.
            Kit.Button("PickerCancelButton", picker.transform, c.OnCancelDatePicker);
            Kit.Button("PickerOkButton", picker.transform, c.OnValidDatePicker);
            holder.SetActive(false);

            Transform prefabs = Kit.Obj("Prefabs", root, false).transform;
            // The partner row template sits under Prefabs; its two texts and its Line object go to
            // the row, and the row goes to the view.
            MariageListItemView row = Kit.Obj<MariageListItemView>("MariageListItem", prefabs);
            Kit.Set(row, "youngerText", Kit.Text("YoungerText", row.transform));
            Kit.Set(row, "olderText", Kit.Text("OlderText", row.transform));
            Kit.Set(row, "line", Kit.Image("Line", row.transform, "Line").gameObject);
            Kit.Set(v, "mariageListItemPrefab", row);
        }

        // Year, month and day texts: yearText.. or hearderYearText.. (the view's field names).
        private static void Date(MariageView v, string prefix, Transform parent)
        {
            // Creates one text per part under the given parent and stores each under a field name
            // built from the prefix.
            foreach (string part in new[] { "Year", "Month", "Day" })
            {
                // Prefix "" gives field yearText and object YearText; prefix "hearder" gives field
                // hearderYearText and object HearderYearText.
                string field = prefix == "" ? part.ToLowerInvariant() + "Text" : prefix + part + "Text";
                Kit.Set(v, field, Kit.Text(char.ToUpperInvariant(field[0]) + field.Substring(1), parent));
            }
        }

        /// <summary>
        /// Builds a hidden NormalPopup with a text child, stores the object on the view under
        /// field, and returns its transform so the caller can add buttons.
        /// </summary>
        private static Transform Popup(MariageView v, string field, string name, Transform frame, string text)
        {
            GameObject p = Kit.Image(name, frame, "NormalPopup").gameObject;
            Kit.Text(name + "Text", p.transform, text);
            Kit.Set(v, field, p);
            p.SetActive(false);
            return p.transform;
        }
    }
}
