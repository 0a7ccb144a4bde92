// The typed commands: each finds objects of the loaded scenes by name and does what the engine's
// input would do to them (button press, toggle tap, text entry, picker scroll, pointer tap and drag).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Picker;

namespace Player
{
    public static class Commands
    {
        public static void Run(string line)
        {
            // Splits into at most three parts: the command word, its first argument, and the
            // remainder kept whole. For example, "type Name hello world" gives arg "Name" and rest
            // "hello world", so typed text keeps its inner spaces.
            string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = w.Length > 1 ? w[1] : null;
            // When rest is missing it is "", so "type Name" sets the field to empty text and "pick
            // Name" fails in int.Parse.
            string rest = w.Length > 2 ? w[2] : "";
            // Parsing happens inside Guard, so a bad number or a missing drag distance is printed
            // as one error line and the player goes on.
            Guard(() =>
            {
                switch (w[0])
                {
                    case "show": Show.Print(); break;
                    case "click": Click(arg); break;
                    case "toggle": ToggleOn(arg); break;
                    case "type": Type(arg, rest); break;
                    case "pick": Pick(arg, int.Parse(rest)); break;
                    case "tap": Tap(arg); break;
                    case "drag":
                        // drag takes "drag NAME DX DY". With fewer than two numbers, d[0] or d[1]
                        // throws IndexOutOfRangeException, which Guard reports.
                        string[] d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Drag(arg, Num(d[0]), Num(d[1]));
                        break;
                    // Runs one frame between Pause and Resume. Program then runs its usual frame
                    // after the command.
                    case "pause": EngineHost.Pause(); Frame(); EngineHost.Resume(); break;
                    case "wait": EngineHost.RunSeconds(Num(arg)); break;
                    default: Console.WriteLine("unknown command " + w[0]); break;
                }
            });
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse with a dot whatever the machine's locale is.
        /// </summary>
        private static float Num(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // Runs an action; an exception (from the scripts) is printed as one line and the player goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Calls made through reflection wrap the script's exception, and the wrappers may
                // be nested. Peeling every one means the printed type and site are the script's
                // own.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Error(e);
            }
        }

        private static void Error(Exception e)
        {
            // When TargetSite is null, the " at" part is left out. A site with no declaring type
            // prints as " at .Name".
            string at = e.TargetSite == null ? "" : " at " + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name;
            // Newlines are flattened so that every error stays on a single output line.
            Console.WriteLine("error: " + e.GetType().Name + at + ": " + e.Message.Replace('\n', ' '));
        }

        /// <summary>
        /// Counts how many entries of EngineHost.Exceptions are already printed. It lasts across
        /// frames, so each logged exception is printed exactly once.
        /// </summary>
        private static int reported;

        // Runs one frame, then prints the exceptions the scripts threw in it (the engine logs them and goes on).
        public static void Frame()
        {
            // Guard keeps a throw from the frame call itself from ending the command loop.
            // Exceptions logged during that frame are still printed below.
            Guard(EngineHost.Frame);
            // Starts at the first unprinted entry. For example, with reported 2 and Count 4,
            // entries 2 and 3 are printed and reported ends at 4.
            for (; reported < EngineHost.Exceptions.Count; reported++)
            {
                Error(EngineHost.Exceptions[reported]);
            }
        }

        // Every active object of the loaded scenes, in screen (hierarchy) order.
        public static List<GameObject> Active()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in EngineHost.Roots)
            {
                // Roots come in EngineHost.Roots order, and each root is walked depth first,
                // parent before children.
                Walk(root.transform, all);
            }
            return all;
        }

        private static void Walk(Transform t, List<GameObject> all)
        {
            // Checking activeSelf and returning drops the whole subtree of an inactive object.
            // That matches what is on screen, so inactive prefab holders and hidden panels can
            // never be found by name.
            if (t == null || !t.gameObject.activeSelf)
            {
                return;
            }
            all.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), all);
            }
        }

        // NAME or NAME#N (the Nth active object of that name, from 1) having a T; prints "no active NAME" when none.
        private static T Find<T>(string name) where T : Component
        {
            // A command with no argument passes null, which is matched as the empty name.
            string plain = name ?? "";
            int nth = 1;
            // LastIndexOf and hash > 0 let a name contain '#' or start with it. "OK#2" means plain
            // "OK" with nth 2. "A#x" has no number after '#', so the whole text is the name.
            int hash = plain.LastIndexOf('#');
            if (hash > 0 && int.TryParse(plain.Substring(hash + 1), out int n))
            {
                plain = plain.Substring(0, hash);
                nth = n;
            }
            foreach (GameObject go in Active())
            {
                // nth counts down only on a name match. With nth 0 or less it never reaches zero,
                // and the result is "no active".
                if (go.name == plain && --nth == 0)
                {
                    // The Nth object with that name is the answer even when it lacks a T. In that
                    // case the message is printed and null returned, with no search past it.
                    T c = go.GetComponent<T>();
                    if (c == null)
                    {
                        Console.WriteLine(name + " has no " + typeof(T).Name);
                    }
                    return c;
                }
            }
            Console.WriteLine("no active " + name);
            return null;
        }

        private static void Click(string name)
        {
            Button b = Find<Button>(name);
            if (b == null)
            {
                return;
            }
            // Both flags are checked, as a real press would need. Invoking onClick then runs the
            // listeners directly, without pointer events.
            if (!b.interactable || !b.enabled)
            {
                Console.WriteLine(name + " is not interactable");
                return;
            }
            b.onClick.Invoke();
        }

        private static void ToggleOn(string name)
        {
            Toggle t = Find<Toggle>(name);
            if (t == null)
            {
                return;
            }
            if (!t.interactable || !t.enabled)
            {
                Console.WriteLine(name + " is not interactable");
                return;
            }
            // The command only ever turns a toggle on, never off.
            t.isOn = true;
            // Other click handlers on the same object get a click, such as the PointerTarget that
            // Kit.Toggle adds for onTap. The Toggle itself is skipped so the isOn just set is not
            // changed by its own click handling.
            foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
            {
                if (m is IPointerClickHandler h && !(m is Toggle) && m.enabled)
                {
                    h.OnPointerClick(Event(Vector2.zero));
                }
            }
        }

        private static void Type(string name, string text)
        {
            InputField f = Find<InputField>(name);
            if (f != null)
            {
                // The text is set first, then onEndEdit gets that same text, as when editing
                // finishes.
                f.text = text;
                f.onEndEdit.Invoke(text);
            }
        }

        private static void Pick(string name, int index)
        {
            Transform t = Find<Transform>(name);
            if (t == null)
            {
                return;
            }
            MassivePickerScrollRect massive = t.GetComponent<MassivePickerScrollRect>();
            PickerScrollRect picker = t.GetComponent<PickerScrollRect>();
            // If an object has both picker kinds, the massive one is used.
            if (massive != null)
            {
                massive.ScrollAt(index, true);
            }
            else if (picker != null)
            {
                picker.SelectItemAt(index);
            }
            else
            {
                Console.WriteLine(name + " is not a picker");
            }
        }

        private static Vector2 ScreenPos(GameObject go)
        {
            // The world position is taken as an offset from the screen centre. On a 1080x1920
            // screen, (0,0) maps to (540,960).
            Vector3 p = go.transform.position;
            return new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
        }

        private static PointerEventData Event(Vector2 position)
        {
            PointerEventData e = new PointerEventData(EventSystem.current);
            e.position = position;
            return e;
        }

        // Sends an event to the object or its nearest parent having an active, enabled handler of type H, as ExecuteEvents does.
        private static void Send<H>(GameObject go, PointerEventData e, Action<H, PointerEventData> call) where H : class
        {
            // Walks from the object up through its parents. A null object sends nothing.
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                bool found = false;
                // Every matching handler on the first level that has one is called, and the walk
                // stops there, so parents above are not reached.
                foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
                {
                    if (m is H h && m.isActiveAndEnabled)
                    {
                        call(h, e);
                        found = true;
                    }
                }
                if (found)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Pointer down, up and click are sent in that order with one shared event. One frame then
        /// runs while the pointer is still reported pressed at the target, and only then is the
        /// pointer released.
        /// </summary>
        private static void Tap(string name)
        {
            Transform t = Find<Transform>(name);
            if (t == null)
            {
                return;
            }
            GameObject go = t.gameObject;
            Vector2 pos = ScreenPos(go);
            EngineHost.SetPointer(pos, true);
            PointerEventData e = Event(pos);
            Send<IPointerDownHandler>(go, e, (h, d) => h.OnPointerDown(d));
            Send<IPointerUpHandler>(go, e, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(go, e, (h, d) => h.OnPointerClick(d));
            Frame();
            EngineHost.SetPointer(pos, false);
        }

        /// <summary>
        /// DX and DY are the total move in screen units, split into five equal steps. With dx 100,
        /// each step is 20 and the pointer ends 100 right of the start. A frame runs after the
        /// begin and after each step.
        /// </summary>
        private static void Drag(string name, float dx, float dy)
        {
            Transform t = Find<Transform>(name);
            if (t == null)
            {
                return;
            }
            GameObject go = t.gameObject;
            const int steps = 5;
            Vector2 pos = ScreenPos(go);
            Vector2 step = new Vector2(dx / steps, dy / steps);
            EngineHost.SetPointer(pos, true);
            Send<IBeginDragHandler>(go, Event(pos), (h, d) => h.OnBeginDrag(d));
            Frame();
            // A frame's scripts may destroy the object, and a destroyed GameObject compares equal
            // to null. The steps then stop, and EndDrag is skipped while the pointer is still
            // released.
            for (int i = 0; i < steps && go != null; i++)
            {
                pos += step;
                EngineHost.SetPointer(pos, true);
                PointerEventData e = Event(pos);
                // delta is the per-step move, so every OnDrag sees the same delta.
                e.delta = step;
                Send<IDragHandler>(go, e, (h, d) => h.OnDrag(d));
                Frame();
            }
            EngineHost.SetPointer(pos, false);
            if (go != null)
            {
                Send<IEndDragHandler>(go, Event(pos), (h, d) => h.OnEndDrag(d));
            }
        }
    }
}
