// Helpers that build scene objects in code as the scene files would hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Both the scene builders and Host rely on these helpers, which name each object, sprite and
    /// clip so it can be found by name and printed later.
    /// </summary>
    public static class Kit
    {
        // A plain object under parent.
        public static GameObject Go(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // Passing false to SetParent keeps the new object's local position, rotation and
                // scale as they are rather than its world placement.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // A UI object (RectTransform) under parent.
        public static GameObject Ui(string name, Transform parent = null)
        {
            // The RectTransform is requested at construction, so UI objects carry one from the
            // start.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        /// <summary>
        /// Creates a plain object holding one component of type T and returns that component rather
        /// than the object.
        /// </summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        // Sets a serialized field or property, public or private, declared anywhere up the class chain.
        public static void Set(object target, string member, object value)
        {
            // Each class in the chain is searched with DeclaredOnly, from the runtime type up
            // through each base type, so private members declared in a base class are found too.
            // At each level a field is tried before a property.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, flags);
                if (f != null)
                {
                    // A static field is set with a null target.
                    f.SetValue(f.IsStatic ? null : target, value);
                    return;
                }
                PropertyInfo p = t.GetProperty(member, flags);
                // A property without any setter, public or private, is passed over and the search
                // moves on to the base type.
                if (p != null && p.GetSetMethod(true) != null)
                {
                    p.SetValue(target, value);
                    return;
                }
            }
            // Reached only when no class in the chain declares the member.
            throw new ArgumentException(target.GetType().Name + " has no member " + member);
        }

        /// <summary>
        /// Uses the same upward search as Set, but returns the first matching property without
        /// checking that it has an accessor.
        /// </summary>
        public static object Get(object target, string member)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, flags);
                if (f != null)
                {
                    return f.GetValue(f.IsStatic ? null : target);
                }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null)
                {
                    return p.GetValue(target);
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no member " + member);
        }

        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            GameObject go = Ui(name, parent);
            // The image's sprite takes the button's name, so Show prints sprite=<button name>.
            go.AddComponent<Image>().sprite = Sprite(name);
            Button b = go.AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Ui(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string sprite = null)
        {
            Image i = Ui(name, parent).AddComponent<Image>();
            // Without a sprite name the image's own name is used: Image("mask", h) shows
            // sprite=mask.
            i.sprite = Sprite(sprite ?? name);
            return i;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn = false)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>().sprite = Sprite(name);
            Toggle t = go.AddComponent<Toggle>();
            t.isOn = isOn;
            return t;
        }

        // Missing art: a blank placeholder sprite of that name.
        public static Sprite Sprite(string name)
        {
            // A 4 by 4 texture with the full rect and a centre pivot; of the sprite's settings,
            // only its name reaches Show's output.
            Sprite s = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Sprite[] Sprites(params string[] names)
        {
            // Returns one sprite for each name, in the same order.
            return Array.ConvertAll(names, Sprite);
        }

        // Missing sound: a silent placeholder clip of that name.
        public static AudioClip Clip(string name, float length = 1)
        {
            // The length defaults to 1 when none is given.
            return new AudioClip(name, length);
        }
    }
}
