// InputScene as its scene file would hold it: InputController and InputView, the date button, the
// gender and blood toggles, next/return buttons, the first view and the date picker with its columns.
using UnityEngine;
using UnityEngine.UI;
using Picker;
using WELROFEN.Controller;
using WELROFEN.Data;
using WELROFEN.View;

namespace Player.Scenes
{
    public static class InputSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("InputCanvas");
            Transform root = canvas.transform;
            InputController c = root.gameObject.AddComponent<InputController>();
            InputView v = root.gameObject.AddComponent<InputView>();
            // The controller and view share the canvas object, and the controller gets the view
            // through its inputView field.
            Kit.Set(c, "inputView", v);
            Kit.Set(c, "canvasScalers", new[] { canvas });

            // Adds SelfBirthdayLabel and PartnerBirthdayLabel as images on the root.
            Label(v, "BirthdayLabel", root);
            Transform date = Kit.Button("DateButton", root, c.OnShowDatePicker).transform;
            // The date texts are children of the date button, so "tap DateButton" hits the
            // button's handlers.
            Kit.Set(v, "yearText", Kit.Text("YearText", date));
            Kit.Set(v, "monthText", Kit.Text("MonthText", date));
            Kit.Set(v, "dayText", Kit.Text("DayText", date));

            Label(v, "GenderLabel", root);
            ToggleGroup gender = Kit.Obj<ToggleGroup>("GenderGroup", root);
            Kit.Set(v, "genderInputGroup", gender);
            // Each ToggleView records the enum value it stands for in its sexType field.
            Kit.Set(v, "genderToggles", new[]
            {
                Choice("Male", gender, "sexType", DataDefine.SexType.Male, c.OnGenderToggleValueChanged, c.OnGenderToggleButtonClick),
                Choice("Female", gender, "sexType", DataDefine.SexType.Female, c.OnGenderToggleValueChanged, c.OnGenderToggleButtonClick),
            });

            Label(v, "BloodLabel", root);
            ToggleGroup blood = Kit.Obj<ToggleGroup>("BloodGroup", root);
            Kit.Set(v, "bloodTypeInputGroup", blood);
            Kit.Set(v, "bloodToggles", new[]
            {
                Choice("A", blood, "bloodType", DataDefine.BloodType.A, c.OnBloodToggleValueChanged, c.OnBloodToggleButtonClick),
                Choice("B", blood, "bloodType", DataDefine.BloodType.B, c.OnBloodToggleValueChanged, c.OnBloodToggleButtonClick),
                Choice("O", blood, "bloodType", DataDefine.BloodType.O, c.OnBloodToggleValueChanged, c.OnBloodToggleButtonClick),
                Choice("AB", blood, "bloodType", DataDefine.BloodType.AB, c.OnBloodToggleValueChanged, c.OnBloodToggleButtonClick),
                Choice("Unknown", blood, "bloodType", DataDefine.BloodType.Unknonw, c.OnBloodToggleValueChanged, c.OnBloodToggleButtonClick),
            });

            Kit.Set(v, "returnButtonAnimation", Kit.Anim(Kit.Button("ReturnButton", root, c.OnReturnButtonClick).gameObject, "NormalButtonAnimation"));
            // Two next buttons are built, an off one and an on one, each calling its own
            // controller method.
            Kit.Set(v, "nextButtonOff", Kit.Button("NextButtonOff", root, c.OnBeforeNextButtonClick).gameObject);
            Button next = Kit.Button("NextButton", root, c.OnNextButtonClick);
            Kit.Set(v, "nextButtonOn", next.gameObject);
            Kit.Set(v, "nextButtonAnimation", Kit.Anim(next.gameObject, "NormalButtonAnimation"));

            // FirstView starts inactive, with its info image already in place under it.
            Animator first = Kit.Obj<Animator>("FirstView", root, false);
            Kit.Image("FirstViewInfo", first.transform, "FirstViewInfo");
            Kit.Set(v, "firstView", first.gameObject);
            Kit.Set(v, "firstViewAnimator", first);

            GameObject background = Kit.Image("DatePickerBackground", root, "DatePickerShade").gameObject;
            Kit.Set(v, "datePickerBackground", background);
            ExampleDatePicker picker = Kit.Obj<ExampleDatePicker>("DatePicker", background.transform);
            Kit.Set(c, "datePicker", picker);
            Kit.Set(v, "datePickerAnimation", Kit.Anim(picker.gameObject, "DatePickerAppears"));
            // The picker's three column fields get the year, month and day columns in that order,
            // with column indices 0, 1 and 2.
            Kit.Set(picker, "m_DayPickerScrollRect", Column("Year", picker, 0, 107));
            Kit.Set(picker, "m_HourPickerScrollRect", Column("Month", picker, 1, 12));
            Kit.Set(picker, "m_MinutePickerScrollRect", Column("Day", picker, 2, 31));
            Kit.Button("PickerCancelButton", picker.transform, c.OnCancelDatePicker);
            Kit.Button("PickerOkButton", picker.transform, c.OnValidDatePicker);
            // The background is hidden only after the whole picker is built. Until the scripts
            // show it, "pick Year" reports "no active Year".
            background.SetActive(false);
        }

        // The self and partner label images of one row (the view shows one of them).
        private static void Label(InputView v, string what, Transform parent)
        {
            foreach (string who in new[] { "self", "partner" })
            {
                // With what "BirthdayLabel", who "self" gives object "SelfBirthdayLabel" and field
                // "selfBirthdayLabelImage".
                string name = char.ToUpperInvariant(who[0]) + who.Substring(1) + what;
                Kit.Set(v, who + what.Replace("Label", "") + "LabelImage", Kit.Image(name, parent, name));
            }
        }

        // A toggle with its ToggleView (off and on looks, the value it stands for) and its tap animation.
        private static ToggleView Choice(string name, ToggleGroup group, string field, object value, System.Action<GameObject> changed, System.Action<GameObject> tapped)
        {
            // go starts null and is captured by the two lambdas. It is assigned just after the
            // toggle exists, so callbacks receive the toggle's object; Kit.Toggle sets isOn before
            // adding listeners, so none fires earlier.
            GameObject go = null;
            Toggle t = Kit.Toggle(name, group.transform, group, on => changed(go), () => tapped(go));
            go = t.gameObject;
            ToggleView view = go.AddComponent<ToggleView>();
            Kit.Set(view, "toggle", t);
            // value is the enum value itself, so As stores it unchanged in a field of that enum
            // type.
            Kit.Set(view, field, value);
            Kit.Set(view, "imageOff", Kit.Image(name + "Off", go.transform, name + "Off"));
            Kit.Set(view, "imageOn", Kit.Image(name + "On", go.transform, name + "On"));
            Kit.Anim(go, "ToggleButtonAnimation");
            return view;
        }

        // A column of the date picker (also MariageScene's): its items are made from the inactive Item template under it.
        internal static MassivePickerScrollRect Column(string name, ExampleDatePicker picker, int column, int count)
        {
            MassivePickerScrollRect m = Kit.Obj<MassivePickerScrollRect>(name, picker.transform);
            m.itemCount = count;
            m.columnIndex = column;
            // The item template is a Text child named "Item", made inactive so it is not shown or
            // matched by commands.
            m.itemSource = Kit.Text("Item", m.transform).gameObject;
            m.itemSource.SetActive(false);
            // The column's selection events go to the picker's OnSelectItem, and columnIndex tells
            // the columns apart.
            m.onSelectItem.AddListener(picker.OnSelectItem);
            return m;
        }
    }
}
