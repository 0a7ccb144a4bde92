// The `show` command: prints the screen as text, each active object of the loaded scenes indented by
// depth with what it shows, then the music playing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Picker;
using WELROFEN.Util;

namespace Player
{
    public static class Show
    {
        /// <summary>
        /// Works in two passes: the first counts each name among Commands.Active(), and the second
        /// walks EngineHost.Roots and prints. A name counted more than once gets a "#n" suffix
        /// numbered in print order, so two active "StartButton" objects print as "StartButton#1"
        /// and "StartButton#2".
        /// </summary>
        public static void Print()
        {
            Dictionary<string, int> count = new Dictionary<string, int>();
            foreach (GameObject go in Commands.Active())
            {
                count[go.name] = count.TryGetValue(go.name, out int n) ? n + 1 : 1;
            }
            Console.WriteLine("scenes: " + string.Join(", ", EngineHost.LoadedScenes));
            // seen is shared across all roots, so the numbering of a repeated name carries on from
            // one scene into the next.
            Dictionary<string, int> seen = new Dictionary<string, int>();
            string scene = null;
            foreach (GameObject root in EngineHost.Roots)
            {
                if (!root.activeSelf)
                {
                    continue;
                }
                string s = EngineHost.SceneOf(root);
                // A header is printed whenever the scene differs from the previous root's, so
                // roots of one scene share a header only when they come one after another.
                if (s != scene)
                {
                    scene = s;
                    Console.WriteLine("== " + s);
                }
                Print(root.transform, 1, count, seen);
            }
            SoundController sound = UnityEngine.Object.FindObjectOfType<SoundController>();
            // Music is read from the first SoundController found; no controller, no source, a
            // stopped source or a missing clip all print "music: none".
            AudioSource music = sound == null ? null : sound.GetComponent<AudioSource>();
            if (music != null && music.isPlaying && music.clip != null)
            {
                Console.WriteLine("music: " + music.clip.name + " (volume " + F(music.volume) + ")");
            }
            else
            {
                Console.WriteLine("music: none");
            }
        }

        private static void Print(Transform t, int depth, Dictionary<string, int> count, Dictionary<string, int> seen)
        {
            GameObject go = t.gameObject;
            // Returning here skips the whole subtree, so children of an inactive object never
            // print, even when they are active themselves.
            if (!go.activeSelf)
            {
                return;
            }
            string name = go.name;
            // seen is bumped before the test so the first copy gets "#1". Every printed name must
            // already be a key in count, since the indexer throws KeyNotFoundException for a
            // missing one.
            seen[name] = seen.TryGetValue(name, out int n) ? n + 1 : 1;
            if (count[name] > 1)
            {
                name += "#" + seen[name];
            }
            // The indent is two spaces per level: depth 3 gives six spaces.
            Console.WriteLine(new string(' ', depth * 2) + name + What(go));
            if (go.GetComponent<SoundController>() != null || go.GetComponent<MassivePickerScrollRect>() != null)
            {
                return; // sound effects and picker items are noise: the music line and the picker line say it
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Print(t.GetChild(i), depth + 1, count, seen);
            }
        }

        /// <summary>
        /// Builds the text after an object's name: each component found adds its part in this fixed
        /// order, and an object with none of them gives an empty string.
        /// </summary>
        private static string What(GameObject go)
        {
            StringBuilder s = new StringBuilder();
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                // Line breaks are flattened so each object stays on one line: "A\r\nB" prints as
                // "A / B".
                s.Append(" \"").Append(text.text.Replace("\r", "").Replace("\n", " / ")).Append('"');
            }
            if (text != null && text.fontStyle != FontStyle.Normal)
            {
                s.Append(" style ").Append(text.fontStyle);
            }
            Graphic graphic = go.GetComponent<Graphic>();
            // Vertex colours are listed only when a mesh effect is on the object, each distinct
            // colour once in first-seen order; four white vertices give "vertices (1,1,1,1)".
            if (graphic != null && go.GetComponent<BaseMeshEffect>() != null)
            {
                List<string> colors = new List<string>();
                foreach (Color c in graphic.vertexColors)
                {
                    string rgba = "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + ")";
                    if (!colors.Contains(rgba))
                    {
                        colors.Add(rgba);
                    }
                }
                s.Append(" vertices ").Append(string.Join(" ", colors));
            }
            if (go.GetComponent<InfiniteImage>() != null)
            {
                // The cast assumes that any object with an InfiniteImage has a RectTransform; a
                // plain Transform would throw InvalidCastException.
                RectTransform r = (RectTransform)go.transform;
                s.Append(" tiled at (").Append(F(r.anchoredPosition.x)).Append(',').Append(F(r.anchoredPosition.y))
                    .Append(") size (").Append(F(r.sizeDelta.x)).Append(',').Append(F(r.sizeDelta.y)).Append(')');
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                // "[pressable]" needs both the interactable flag and the component to be enabled;
                // if either is off, it prints "[disabled]".
                s.Append(button.interactable && button.enabled ? " [pressable]" : " [disabled]");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                s.Append(toggle.isOn ? " [on]" : " [off]");
            }
            InputField input = go.GetComponent<InputField>();
            if (input != null)
            {
                s.Append(" input \"").Append(input.text).Append('"');
            }
            Image image = go.GetComponent<Image>();
            // The sprite name is shown only when it differs from the object's name, so an object
            // "Logo" with the sprite "Logo" adds nothing here.
            if (image != null && image.sprite != null && image.sprite.name != go.name)
            {
                s.Append(" image ").Append(image.sprite.name);
            }
            if (image != null && image.fillAmount < 1f)
            {
                s.Append(" fill ").Append(F(image.fillAmount));
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                s.Append(" value ").Append(F(slider.value));
            }
            MassivePickerScrollRect massive = go.GetComponent<MassivePickerScrollRect>();
            if (massive != null)
            {
                // The label comes from an ExampleMassiveStringPicker above, looked up by column
                // and index. The selected item's child Text is used only when there is no such
                // picker, so at most one of the two quoted parts appears.
                int i = massive.GetSelectedItemIndex();
                ExampleMassiveStringPicker labels = go.GetComponentInParent<ExampleMassiveStringPicker>();
                s.Append(" picker ").Append(i).Append(labels == null ? "" : " \"" + labels.GetText(massive.columnIndex, i) + "\"");
                Text shown = labels == null && massive.selectedItem != null ? massive.selectedItem.GetComponentInChildren<Text>() : null;
                s.Append(shown == null ? "" : " item \"" + shown.text + "\"");
            }
            PickerScrollRect picker = go.GetComponent<PickerScrollRect>();
            // Nothing is printed while no item is selected; when the item has no child Text, its
            // object name is shown unquoted.
            if (picker != null && picker.selectedItem != null)
            {
                Text label = picker.selectedItem.GetComponentInChildren<Text>();
                s.Append(" picked ").Append(picker.selectedItemIndex).Append(' ').Append(label != null ? "\"" + label.text + "\"" : picker.selectedItem.name);
            }
            if (go.GetComponent<UIElementDragger>() != null)
            {
                Vector3 p = go.transform.position;
                s.Append(" at (").Append(F(p.x)).Append(',').Append(F(p.y)).Append(')');
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                s.Append(" animator");
                // A trigger wins over a played state when both are set; the integer parameters
                // follow as key=value pairs.
                string state = animator.lastTrigger ?? animator.lastPlayedState;
                s.Append(state == null ? "" : " " + state);
                foreach (KeyValuePair<string, int> p in animator.integers)
                {
                    s.Append(' ').Append(p.Key).Append('=').Append(p.Value);
                }
            }
            Animation animation = go.GetComponent<Animation>();
            if (animation != null && animation.isPlaying)
            {
                s.Append(" playing ").Append(animation.lastPlayed);
            }
            return s.ToString();
        }

        private static string F(float v)
        {
            // Rounds to two places and formats with the invariant culture, so the separator is
            // always a dot: 0.756 gives "0.76" and 2 gives "2".
            return Math.Round(v, 2).ToString(CultureInfo.InvariantCulture);
        }
    }
}
