// The player's scene-building kit: small helpers that stand in for what a Unity scene file holds
// (objects, components, serialized field values, placeholder art and the event wiring of the inspector).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds objects and wires fields by reflection, so scene builders can set private serialized
    /// fields by name.
    /// </summary>
    public static class Kit
    {
        /// <summary>
        /// DeclaredOnly limits each lookup to one type. Field and Fill walk the base types
        /// themselves, which also reaches private fields declared in base classes.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // false keeps local values, so the child sits at its parent's origin instead of
                // keeping a world position.
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static T Obj<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            GameObject go = Obj(name, parent, true);
            // GetComponent comes first, so a component the object already has is reused instead of
            // added twice. The object is made inactive only after the component exists.
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            if (!active)
            {
                go.SetActive(false);
            }
            return c;
        }

        private static FieldInfo Field(Type type, string name)
        {
            // The nearest declaring type wins. For example, a field redeclared in a subclass is
            // found before the base one.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null)
                {
                    return f;
                }
            }
            // A misspelled field name fails at build time and names both the field and the type.
            throw new ArgumentException("no field " + name + " in " + type.Name);
        }

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field);
            // Each value goes through As, so builders can pass an object, a component or an array
            // and the field's type decides what is stored.
            f.SetValue(target, As(value, f.FieldType));
        }

        // The value as a field of that type takes it, as the inspector links it: a GameObject gives its
        // component, a component its GameObject or a component beside it, an array each of its elements;
        // numbers are converted.
        private static object As(object value, Type type)
        {
            // Null and values that already fit are stored unchanged. Everything below handles
            // values that do not fit.
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsArray && value is Array a)
            {
                // Arrays are converted element by element. A GameObject[] given to a Button[]
                // field becomes an array of each object's Button.
                Array arr = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    arr.SetValue(As(a.GetValue(i), type.GetElementType()), i);
                }
                return arr;
            }
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                // If the object has no such component, GetComponent gives null and the field ends
                // up null.
                return go.GetComponent(type);
            }
            if (value is Component c && type == typeof(GameObject))
            {
                return c.gameObject;
            }
            if (value is Component c2 && typeof(Component).IsAssignableFrom(type))
            {
                // A component stands for its object, so a Button given to a RectTransform field
                // yields the RectTransform on that same object.
                return c2.GetComponent(type);
            }
            // Covers numeric conversions, for example an int 5 into a float field becomes 5f.
            // Types it cannot convert make it throw.
            return Convert.ChangeType(value, type);
        }

        public static T Get<T>(object target, string field)
        {
            // The cast must match the stored type exactly as T, or it throws InvalidCastException.
            return (T)Field(target.GetType(), field).GetValue(target);
        }

        public static void Fill(Component c)
        {
            // Stops at the engine's base classes, so only fields declared by the scripts' own
            // classes are looked at.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // The same rule as scene serialization: public fields unless marked
                    // NonSerialized, plus any field marked SerializeField.
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
                    // Value-type fields read as boxed non-null values, so only reference fields
                    // still null get filled. Values already set by Set are kept.
                    if (!serialized || f.IsStatic || f.IsInitOnly || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    string name = NameOf(f.Name);
                    object value = null;
                    if (ft == typeof(GameObject))
                    {
                        // Each placeholder is a new child named after the field. A Button field
                        // "_startButton" gets a child "StartButton" carrying a new Button.
                        value = Obj(name, c.transform);
                    }
                    else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                    {
                        value = Obj(name, c.transform).transform;
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        // Abstract component types are skipped because AddComponent cannot create
                        // them. Such fields, like strings and arrays, stay null.
                        value = Obj(name, c.transform).AddComponent(ft);
                    }
                    else if (ft == typeof(Sprite))
                    {
                        value = Sprite(name);
                    }
                    else if (ft == typeof(AudioClip))
                    {
                        value = Clip(name);
                    }
                    else if (ft == typeof(Font))
                    {
                        value = new Font(name);
                    }
                    if (value != null)
                    {
                        f.SetValue(c, value);
                    }
                }
            }
        }

        // "_startButton" / "m_StartButton" -> "StartButton"
        private static string NameOf(string field)
        {
            // Only one "m_" prefix is stripped, but all leading underscores are. A name made only
            // of underscores leaves n empty, and the field name is returned as it is.
            string n = field.StartsWith("m_") ? field.Substring(2) : field.TrimStart('_');
            return n.Length == 0 ? field : char.ToUpperInvariant(n[0]) + n.Substring(1);
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite(name);
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip(name, 1f);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Obj<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string spriteName = null)
        {
            Image i = Obj<Image>(name, parent);
            if (spriteName != null)
            {
                i.sprite = Sprite(spriteName);
            }
            return i;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            // The button's image uses a sprite named after the button itself.
            Image i = Image(name, parent, name);
            Button b = i.gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, ToggleGroup group, Action<bool> onValueChanged, Action onTap)
        {
            Image i = Image(name, parent, name);
            Toggle t = i.gameObject.AddComponent<Toggle>();
            // Toggles start off. Commands.ToggleOn is what turns one on.
            t.isOn = false;
            t.group = group;
            if (onValueChanged != null)
            {
                t.onValueChanged.AddListener(v => onValueChanged(v));
            }
            if (onTap != null)
            {
                // The tap action is reached through a PointerTarget's click. Commands.ToggleOn
                // sends that click to every click handler on the toggle's object except the
                // Toggle.
                i.gameObject.AddComponent<PointerTarget>().Click = onTap;
            }
            return t;
        }

        public static InputField Input(string name, Transform parent, Action<string> onEndEdit)
        {
            InputField f = Image(name, parent, name).gameObject.AddComponent<InputField>();
            if (onEndEdit != null)
            {
                f.onEndEdit.AddListener(s => onEndEdit(s));
            }
            return f;
        }

        // An Animation whose default clip (the one whose length the scripts wait for) is named clipName.
        public static Animation Anim(GameObject go, string clipName)
        {
            Animation a = go.AddComponent<Animation>();
            a.clip = new AnimationClip(clipName, 0.5f);
            return a;
        }

        public static PointerTarget Pointer(string name, Transform parent, Action down, Action up, Action click)
        {
            PointerTarget p = Obj<PointerTarget>(name, parent);
            p.Down = down;
            p.Up = up;
            p.Click = click;
            return p;
        }
    }

    /// <summary>
    /// Stands in for the EventTrigger a scene file would hold: runs the given actions on pointer down, up and click.
    /// </summary>
    public class PointerTarget : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// Any of the three may be left null; a pointer event with no action then does nothing.
        /// </summary>
        public Action Down;
        public Action Up;
        public Action Click;

        public void OnPointerDown(PointerEventData eventData)
        {
            Down?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Up?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click?.Invoke();
        }
    }
}
