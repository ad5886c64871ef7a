// Stand-in for Unity's WebCamTexture and WebCamDevice: the camera shows the frames the host hands in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;

        // Host entry: a camera of the device.
        public WebCamDevice(string name, bool isFrontFacing)
        {
            deviceName = name;
            frontFacing = isFrontFacing;
        }

        public string name { get { return deviceName; } }
        public bool isFrontFacing { get { return frontFacing; } }
    }

    public partial class WebCamTexture : Texture
    {
        /// <summary>
        /// Unless the host sets its own list, devices reports these two fixed cameras, unlike
        /// Unity, which reports the cameras the hardware has.
        /// </summary>
        static readonly WebCamDevice[] defaultDevices = { new WebCamDevice("Camera 0", false), new WebCamDevice("Camera 1", true) };
        static WebCamDevice[] hostDevices = defaultDevices;
        static readonly List<WebCamTexture> playing = new List<WebCamTexture>();
        static Texture2D frame;

        static WebCamTexture()
        {
            Engine.Resetting += () =>
            {
                playing.Clear();
                frame = null;
                hostDevices = defaultDevices;
            };
        }

        public WebCamTexture()
            : this("")
        {
        }

        public WebCamTexture(string deviceName)
        {
            this.deviceName = string.IsNullOrEmpty(deviceName) && hostDevices.Length > 0 ? hostDevices[0].name : deviceName;
        }

        // Host entry: the cameras the device has (a back and a front one by default).
        public static WebCamDevice[] HostDevices
        {
            get { return (WebCamDevice[])hostDevices.Clone(); }
            set { hostDevices = value ?? new WebCamDevice[0]; }
        }

        // Host entry: the frame the camera sees now (rows from the bottom, w x h).
        public static void HostFrame(Color32[] pixels, int w, int h)
        {
            if (pixels == null || pixels.Length < w * h)
            {
                throw new ArgumentException("HostFrame needs w * h pixels");
            }
            Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            Color32[] copy = new Color32[w * h];
            Array.Copy(pixels, copy, w * h);
            t.SetRaw(copy, w, h);
            t.name = "WebCamFrame";
            frame = t;
        }

        // What the screen shows while a camera plays.
        internal static Texture2D ScreenFrame
        {
            get
            {
                playing.RemoveAll(c => c.destroyed);
                return playing.Count > 0 ? frame : null;
            }
        }

        public static WebCamDevice[] devices { get { return HostDevices; } }

        public string deviceName { get; set; }
        public bool isPlaying { get { return !destroyed && playing.Contains(this); } }

        Texture2D Current { get { return isPlaying ? frame : null; } }

        // Unity reports 16 x 16 until the camera has delivered a frame.
        public override int width { get { return Current != null ? Current.width : 16; } set { } }
        public override int height { get { return Current != null ? Current.height : 16; } set { } }

        public void Play()
        {
            if (!playing.Contains(this))
            {
                playing.Add(this);
                // Play and Stop write a line to the log here, which Unity's WebCamTexture does not
                // do.
                Debug.Log("camera " + deviceName + " plays");
            }
        }

        public void Stop()
        {
            if (playing.Remove(this))
            {
                Debug.Log("camera " + deviceName + " stops");
            }
        }

        public Color32[] GetPixels32()
        {
            Texture2D f = Current;
            return f != null ? f.GetPixels32() : new Color32[16 * 16];
        }

        public Color[] GetPixels()
        {
            Texture2D f = Current;
            return f != null ? f.GetPixels() : new Color[16 * 16];
        }
    }
}
