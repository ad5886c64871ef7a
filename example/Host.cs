// Runs the player's commands against the engine stand-in: scenes, time, taps, cards, camera, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EasyAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;

namespace Example
{
    public class Host
    {
        public Host(string deviceFolder)
        {
            Engine.Reset(deviceFolder);
            Scenes.RegisterAll();
        }

        public bool Running { get { return !Engine.QuitRequested; } }

        /// <summary>
        /// Handles one command line: it is trimmed, blank lines and lines starting with # are
        /// skipped, and it is echoed with "&gt; " before running. The first word chooses the
        /// command and later words are its arguments, so each command needs the arguments it
        /// indexes or the indexing throws. Commands that break out of the switch then run one
        /// Engine.Frame. Commands that return (wait, net, lang, recording, screen, camera, show and
        /// unknown words) run no extra frame.
        /// </summary>
        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            Console.WriteLine("> " + line);
            // RemoveEmptyEntries drops the empty pieces that repeated spaces would leave, so
            // "click   ok" still gives ["click", "ok"].
            string[] p = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "scene":
                    Engine.LoadScene(p[1]);
                    break;
                case "wait":
                    // Returns rather than breaks, so the frames run by Engine.Run are not followed
                    // by another Engine.Frame.
                    Engine.Run(F(p[1]));
                    return;
                case "click":
                    Click(Get(p[1]));
                    break;
                case "press":
                    // Press and release are separate commands, so a pointer can stay down across
                    // waits between them.
                    EventSystem.HostPointerDown(Get(p[1]));
                    break;
                case "release":
                    EventSystem.HostPointerUp(Get(p[1]));
                    break;
                case "drop":
                    // Both the second and third words are looked up with Get and passed on in that
                    // order.
                    EventSystem.HostDrop(Get(p[1]), Get(p[2]));
                    break;
                case "found":
                    ImageTargetBaseBehaviour.HostFound(p[1]);
                    break;
                case "lost":
                    ImageTargetBaseBehaviour.HostLost(p[1]);
                    break;
                case "tap":
                    // The collider is null when the name matches nothing or the object has no
                    // Collider; words 2 to 4 give the hit point, as in "tap cube 0 1.5 0".
                    GameObject hit = Get(p[1]);
                    Collider collider = hit != null ? hit.GetComponent<Collider>() : null;
                    FingerGestures.HostTap(new RaycastHit(collider, new Vector3(F(p[2]), F(p[3]), F(p[4]))));
                    break;
                case "drag":
                    // Only a horizontal drag can be given; the y component is always 0.
                    FingerGestures.HostDrag(new Vector2(F(p[1]), 0));
                    break;
                case "pinch":
                    FingerGestures.HostPinch(F(p[1]));
                    break;
                case "key":
                    // The key name is matched ignoring case, so "key escape" works; Enum.Parse
                    // throws on a name that is not a KeyCode.
                    Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true));
                    break;
                case "net":
                    // Only "none" and "carrier" are special; any other word, such as "wifi", gives
                    // the local area network.
                    Engine.Reachability = p[1] == "none" ? NetworkReachability.NotReachable
                        : p[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork
                        : NetworkReachability.ReachableViaLocalAreaNetwork;
                    return;
                case "lang":
                    Engine.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), p[1], true);
                    return;
                case "recording":
                    // Any word other than "off" turns recording support on.
                    Everyplay.HostSetRecordingSupported(p[1] != "off");
                    return;
                case "screen":
                    // Width comes first, then height, both parsed as integers.
                    Engine.ScreenWidth = int.Parse(p[1]);
                    Engine.ScreenHeight = int.Parse(p[2]);
                    return;
                case "camera":
                    // The QR text is everything after the first occurrence of the second word,
                    // trimmed, so it may contain spaces: "camera show key 123" shows "key 123".
                    // With nothing after it the text is empty and ShowQr draws a plain white
                    // frame.
                    ShowQr(line.Substring(line.IndexOf(p[1]) + p[1].Length).Trim());
                    return;
                case "show":
                    Console.WriteLine(Show(Get(p[1]), p[1]));
                    return;
                default:
                    Console.WriteLine("unknown command: " + p[0]);
                    return;
            }
            // Runs a single frame after an input or scene change, so its effects are processed
            // before the next command.
            Engine.Frame();
        }

        static float F(string s)
        {
            // Invariant culture, so "1.5" parses the same way under any system locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // An object by name or by the end of its path ("panel/ok"), an active one first.
        public static GameObject Get(string name)
        {
            GameObject found = null;
            foreach (GameObject go in Engine.AllObjects())
            {
                // Path always starts with "/", so the suffix test only matches whole trailing
                // segments: "panel/ok" matches "/Canvas/panel/ok" but not "/Canvas/mypanel/ok".
                if (go.name == name || Path(go.transform).EndsWith("/" + name))
                {
                    if (go.activeInHierarchy)
                    {
                        // The first active match in Engine.AllObjects order is returned at once;
                        // later matches are not examined.
                        return go;
                    }
                    // Keeps only the first inactive match, as a fallback used when no match is
                    // active.
                    found = found ?? go;
                }
            }
            if (found == null)
            {
                // A name that matches nothing is reported here and returned as null; Click then
                // prints "not clickable" and Show prints "name: none".
                Console.WriteLine("no object " + name);
            }
            return found;
        }

        static string Path(Transform t)
        {
            // Builds the path recursively from the root down: a child "ok" under "panel" under
            // root "Canvas" gives "/Canvas/panel/ok".
            return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
        }

        // A tap on a Button or a Toggle, which only reaches an active, interactable one.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Console.WriteLine("not clickable");
                return;
            }
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            // A Button takes precedence over a Toggle on the same object, and each one must be
            // both interactable and enabled.
            if (button != null && button.IsInteractable() && button.enabled)
            {
                button.onClick.Invoke();
            }
            else if (toggle != null && toggle.IsInteractable() && toggle.enabled)
            {
                // The toggle is switched by flipping isOn directly rather than by invoking a click
                // event.
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                Console.WriteLine("not clickable");
            }
        }

        // The camera sees a QR code of text, drawn with ZXing's writer on a white frame.
        public static void ShowQr(string text)
        {
            // A 480 by 480 frame with a 240 by 240 code centred in it, leaving a white margin of
            // 120 pixels on each side.
            const int size = 480;
            Color32[] pixels = new Color32[size * size];
            Color32 white = new Color32(255, 255, 255, 255);
            Color32 black = new Color32(0, 0, 0, 255);
            // Empty text gives no matrix, so every pixel stays white.
            BitMatrix m = text.Length == 0 ? null : new MultiFormatWriter().encode(text, BarcodeFormat.QR_CODE, 240, 240);
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // The offset is (480 - 240) / 2 = 120: pixel x = 120 maps to code column 0 and
                    // x = 359 to column 239, while pixels outside that range stay white.
                    int mx = x - (size - 240) / 2;
                    int my = y - (size - 240) / 2;
                    // Rows are read flipped with 239 - my: Unity's Color32 pixel arrays run bottom
                    // row first, so pixel row 120 takes code row 239.
                    bool dark = m != null && mx >= 0 && my >= 0 && mx < 240 && my < 240 && m[mx, 239 - my];
                    pixels[y * size + x] = dark ? black : white;
                }
            }
            // The pixel array is passed with its width and height, both 480.
            WebCamTexture.HostFrame(pixels, size, size);
        }

        /// <summary>
        /// Builds one line: the object's own name, whether it is active in the hierarchy, and its
        /// local position, rotation and scale at fixed decimals, then one field for each of the
        /// listed components the object has.
        /// </summary>
        public static string Show(GameObject go, string name)
        {
            if (go == null)
            {
                // A missing object is reported under the name that was asked for, because there is
                // no object whose name could be used.
                return name + ": none";
            }
            Transform t = go.transform;
            StringBuilder sb = new StringBuilder();
            sb.Append(go.name).Append(": active=").Append(go.activeInHierarchy)
                .Append(" pos=").Append(t.localPosition.ToString("F3"))
                .Append(" rot=").Append(t.localEulerAngles.ToString("F1"))
                .Append(" scale=").Append(t.localScale.ToString("F3"));
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                sb.Append(" text=\"").Append(text.text).Append('"');
            }
            Image image = go.GetComponent<Image>();
            if (image != null)
            {
                sb.Append(" sprite=").Append(image.sprite != null ? image.sprite.name : "none");
            }
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null)
            {
                sb.Append(" interactable=").Append(selectable.interactable);
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                sb.Append(" isOn=").Append(toggle.isOn);
            }
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null)
            {
                sb.Append(" clip=").Append(audio.clip != null ? audio.clip.name : "none").Append(" playing=").Append(audio.isPlaying);
            }
            GridLayoutGroup grid = go.GetComponent<GridLayoutGroup>();
            if (grid != null)
            {
                sb.Append(" spacing=").Append(grid.spacing);
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                // A null state name is printed as "none".
                sb.Append(" state=").Append(animator.currentStateName ?? "none");
            }
            return sb.ToString();
        }
    }
}
