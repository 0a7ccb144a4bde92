// The picker package's demo scenes as their scene files would hold them: PickerDemo (the
// PickerDemoController with one button per demo scene, kept across loads) and the demos it switches
// between: CustomSkinDemo (StringPicker, SwitchFontStyle, InfiniteImage, EffectBase/EffectComponent,
// ZoomPickerLayoutGroup), MassiveDemo (MassivePickerScrollRect columns, item texts, labels, goto
// buttons) and FlagDemo (FlagPickerExample).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Picker;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the demo menu: one button per demo scene, each calling the controller's OnClickButton
    /// with itself.
    /// </summary>
    public static class PickerDemoBuilder
    {
        public static void Build()
        {
            Transform root = Kit.Obj("PickerDemo").transform;
            // The controller wakes after the build, finds these buttons and opens "CustomSkinDemo".
            PickerDemoController controller = root.gameObject.AddComponent<PickerDemoController>();
            foreach (string scene in new[] { "CustomSkinDemo", "MassiveDemo", "FlagDemo" })
            {
                // button is declared in the loop body, so each pass has its own variable, and it
                // is set to null first so the lambda can refer to it; by the time of a click it
                // holds the created button.
                Button button = null;
                button = Kit.Button(scene, root, () => controller.OnClickButton(button));
                // Each button's label is its scene name.
                Kit.Text("Text", button.transform, scene);
            }
        }
    }

    /// <summary>
    /// Builds one picker object that carries the scroll rect, the StringPicker, the EffectBase tint
    /// and SwitchFontStyle together.
    /// </summary>
    public static class CustomSkinDemoBuilder
    {
        public static void Build()
        {
            Transform root = Kit.Obj("CustomSkinCanvas").transform;
            GameObject picker = Kit.Obj("StringPicker", root);
            PickerScrollRect scroll = picker.AddComponent<PickerScrollRect>();
            StringPicker strings = picker.AddComponent<StringPicker>();
            EffectBase effect = picker.AddComponent<EffectBase>();
            effect.color = new Color(1f, 0.8f, 0.2f, 1f);   // the skin's gold tint
            SwitchFontStyle fontStyle = picker.AddComponent<SwitchFontStyle>();
            // The scroll rect's selection events go to SwitchFontStyle.OnSelected.
            scroll.onSelectItem.AddListener(fontStyle.OnSelected);

            // Tiled background under the scroll rect, drawn behind the content.
            InfiniteImage background = Kit.Obj<InfiniteImage>("Background", picker.transform);
            background.sprite = Kit.Sprite("SkinTile");   // blank, 100x100
            // The 300 by 400 rect is three by four times the 100 by 100 sprite's size.
            background.rectTransform.sizeDelta = new Vector2(300f, 400f);

            // Content serves as the scroll rect's content and carries ZoomPickerLayoutGroup; its
            // zoomItemParent is a separate sibling, ZoomItems.
            RectTransform content = (RectTransform)Kit.Obj("Content", picker.transform).transform;
            scroll.content = content;
            ZoomPickerLayoutGroup layout = content.gameObject.AddComponent<ZoomPickerLayoutGroup>();
            layout.zoomItemParent = Kit.Obj("ZoomItems", picker.transform).transform;

            // Item template: a Text whose mesh goes through the picker's EffectBase.
            GameObject item = Kit.Obj("Item", picker.transform);
            // PickerItem, Text and EffectComponent share one object; the item is 300 wide, the
            // same width as the background.
            item.AddComponent<PickerItem>();
            Text text = item.AddComponent<Text>();
            text.color = Color.white;
            text.fontStyle = FontStyle.Italic;
            text.alignment = TextAnchor.MiddleCenter;
            item.AddComponent<EffectComponent>();
            ((RectTransform)item.transform).sizeDelta = new Vector2(300f, 70f);
            // The template is kept inactive; the StringPicker receives it as m_ItemSource.
            item.SetActive(false);

            // Eight names; the StringList goes to the picker as m_ItemList, together with the
            // scroll rect, the template and a font.
            StringList list = new StringList();
            list.items = new List<string> { "Apple", "Banana", "Cherry", "Grape", "Lemon", "Melon", "Orange", "Peach" };
            Kit.Set(strings, "m_ItemList", list);
            Kit.Set(strings, "m_ScrollRect", scroll);
            Kit.Set(strings, "m_ItemSource", item);
            Kit.Set(strings, "m_Font", new Font("SkinFont"));
        }
    }

    /// <summary>
    /// Builds an index column of 1000 items, a country column sized to
    /// ExampleCountryNameItem.CountryNames, two labelled columns, and three goto buttons.
    /// </summary>
    public static class MassiveDemoBuilder
    {
        public static void Build()
        {
            Transform root = Kit.Obj("MassiveCanvas").transform;
            MassivePickerScrollRect index = Column("IndexPicker", root, 1000, 0);
            // Each column's hidden item template gets the component that fills its text:
            // SetTextFromIndex here and SetTextFromCountryIndex for the country column.
            index.itemSource.AddComponent<SetTextFromIndex>();
            MassivePickerScrollRect country = Column("CountryPicker", root, ExampleCountryNameItem.CountryNames.Length, 0);
            country.itemSource.AddComponent<SetTextFromCountryIndex>();

            // Two labelled columns: their item texts come from the ExampleMassiveStringPicker above them.
            ExampleMassiveStringPicker labels = Kit.Obj<ExampleMassiveStringPicker>("LabelPicker", root);
            // Columns 0 and 1, with 100 items each, are parented to the label picker, and their
            // selection events go to its OnSelectItem.
            for (int column = 0; column < 2; column++)
            {
                MassivePickerScrollRect labelled = Column("LabelColumn" + column, labels.transform, 100, column);
                labelled.onSelectItem.AddListener(labels.OnSelectItem);
            }

            Goto("GotoItem500", root, index, 500);
            Goto("GotoLastItem", root, index, 5000);
            // Array.IndexOf gives the first position of "Japan" in CountryNames, or -1 if it is
            // not there.
            Goto("GotoJapan", root, country, System.Array.IndexOf(ExampleCountryNameItem.CountryNames, "Japan"));
        }

        /// <summary>
        /// Every column shows 3 items and gets a new Content child; its item template is a hidden
        /// 200 by 60 Text set as itemSource.
        /// </summary>
        private static MassivePickerScrollRect Column(string name, Transform parent, int count, int column)
        {
            MassivePickerScrollRect scroll = Kit.Obj<MassivePickerScrollRect>(name, parent);
            scroll.itemCount = count;
            scroll.columnIndex = column;
            scroll.visibleItemCount = 3;
            scroll.content = (RectTransform)Kit.Obj("Content", scroll.transform).transform;
            Text item = Kit.Text("Item", scroll.transform);
            ((RectTransform)item.transform).sizeDelta = new Vector2(200f, 60f);
            item.gameObject.SetActive(false);
            scroll.itemSource = item.gameObject;
            return scroll;
        }

        /// <summary>
        /// PickerGotoButton receives the target index and the scroll rect by field name, and the
        /// button's click calls its OnClick.
        /// </summary>
        private static void Goto(string name, Transform parent, MassivePickerScrollRect scroll, int index)
        {
            Button button = Kit.Button(name, parent, null);
            Kit.Text("Text", button.transform, name);
            PickerGotoButton go = button.gameObject.AddComponent<PickerGotoButton>();
            Kit.Set(go, "m_Index", index);
            Kit.Set(go, "m_ScrollRect", scroll);
            button.onClick.AddListener(go.OnClick);
        }
    }

    /// <summary>
    /// Builds a horizontal picker that starts at its middle item, with a hidden template holding a
    /// flag Image and a Name Text.
    /// </summary>
    public static class FlagDemoBuilder
    {
        public static void Build()
        {
            Transform root = Kit.Obj("FlagCanvas").transform;
            GameObject picker = Kit.Obj("FlagPicker", root);
            PickerScrollRect scroll = picker.AddComponent<PickerScrollRect>();
            scroll.layout = PickerLayout.Horizontal;
            scroll.initialPosition = InitialPosition.MiddleItem;
            scroll.content = (RectTransform)Kit.Obj("Content", picker.transform).transform;

            // Item template (kept hidden): a flag Image and the country's name.
            GameObject item = Kit.Obj("FlagItem", picker.transform);
            ((RectTransform)item.transform).sizeDelta = new Vector2(120f, 100f);
            Kit.Obj<Image>("Flag", item.transform);
            Kit.Text("Name", item.transform);
            item.SetActive(false);

            // Six sprites are loaded by the names listed, kept in that order, and passed to the
            // picker as flagIcons.
            List<Sprite> flags = new List<Sprite>();
            foreach (string country in new[] { "Brazil", "Canada", "FlagItem", "France", "Japan", "Kenya" })
            {
                flags.Add(Kit.Sprite(country));
            }
            // FlagPickerExample receives the template, the sprite array and the scroll rect.
            FlagPickerExample example = picker.AddComponent<FlagPickerExample>();
            Kit.Set(example, "itemObject", item);
            Kit.Set(example, "flagIcons", flags.ToArray());
            Kit.Set(example, "pickerScroll", scroll);
        }
    }
}
