// Stand-in for EasyAR: camera device, image tracker and image targets; the host says which card the camera sees.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyAR
{
    public partial class DeviceAbstractBehaviour : MonoBehaviour
    {
        // Host setting: false makes the camera fail to open (no permission), as on a device that refuses it.
        public static bool HostCameraAvailable = true;

        public event Action<DeviceAbstractBehaviour, bool> DeviceOpened;

        public bool Opened { get; private set; }

        public bool OpenSucceeded { get; private set; }

        static DeviceAbstractBehaviour()
        {
            Engine.Resetting += () => HostCameraAvailable = true;
        }

        protected internal override void OnCloned(UnityEngine.Object original)
        {
            base.OnCloned(original);
            DeviceOpened = null;
            Opened = false;
            OpenSucceeded = false;
        }

        protected virtual void Start()
        {
            Open();
        }

        void Open()
        {
            Opened = true;
            OpenSucceeded = HostCameraAvailable;
            Debug.Log(OpenSucceeded ? "EasyAR camera device opened" : "EasyAR camera device failed to open");
            if (DeviceOpened != null)
            {
                DeviceOpened(this, OpenSucceeded);
            }
        }
    }

    public partial class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        public DeviceAbstractBehaviour Device;

        bool tracking;

        internal bool IsTracking
        {
            get
            {
                if (!tracking || !isActiveAndEnabled)
                {
                    return false;
                }
                return Device == null || !Device.Opened || Device.OpenSucceeded;
            }
        }

        protected internal override void OnCloned(UnityEngine.Object original)
        {
            base.OnCloned(original);
            tracking = false;
        }

        protected virtual void Start()
        {
            if (Device == null)
            {
                Device = FindObjectOfType<DeviceAbstractBehaviour>();
            }
            if (Device != null)
            {
                if (Device.Opened)
                {
                    OnDeviceStart(Device, Device.OpenSucceeded);
                }
                else
                {
                    Device.DeviceOpened += OnDeviceStart;
                }
            }
            StartTrack();
        }

        protected virtual void OnDestroy()
        {
            if (Device != null)
            {
                Device.DeviceOpened -= OnDeviceStart;
            }
        }

        protected virtual void OnDeviceStart(DeviceAbstractBehaviour device, bool status)
        {
            Device = device;
            device.DeviceOpened -= OnDeviceStart;
        }

        public bool StartTrack()
        {
            tracking = true;
            Debug.Log("EasyAR tracker started");
            return true;
        }

        // Stopping loses every target this tracker was tracking.
        public bool StopTrack()
        {
            tracking = false;
            Debug.Log("EasyAR tracker stopped");
            foreach (ImageTargetBaseBehaviour target in ImageTargetBaseBehaviour.LiveTargets())
            {
                if (target.found && target.Tracker == this)
                {
                    target.RaiseLost();
                }
            }
            return true;
        }
    }

    public partial class ImageTarget
    {
        readonly ImageTargetBaseBehaviour owner;

        internal ImageTarget(ImageTargetBaseBehaviour owner)
        {
            this.owner = owner;
        }

        public string Name
        {
            get { return owner.Name; }
        }
    }

    public partial class ImageTargetBaseBehaviour : MonoBehaviour
    {
        static readonly List<ImageTargetBaseBehaviour> targets = new List<ImageTargetBaseBehaviour>();

        public string Path = string.Empty;
        public string Name = string.Empty;
        public ImageTrackerBaseBehaviour ImageTracker;

        internal bool found;
        bool loaded;
        ImageTarget target;

        public event Action<ImageTargetBaseBehaviour> TargetFound;
        public event Action<ImageTargetBaseBehaviour> TargetLost;

        static ImageTargetBaseBehaviour()
        {
            Engine.Resetting += () => targets.Clear();
        }

        public ImageTarget Target
        {
            get
            {
                if (target == null)
                {
                    target = new ImageTarget(this);
                }
                return target;
            }
        }

        internal ImageTrackerBaseBehaviour Tracker
        {
            get { return ImageTracker != null ? ImageTracker : FindObjectOfType<ImageTrackerBaseBehaviour>(); }
        }

        protected internal override void OnCloned(UnityEngine.Object original)
        {
            base.OnCloned(original);
            target = null;
            found = false;
            loaded = false;
            TargetFound = null;
            TargetLost = null;
        }

        protected virtual void Awake()
        {
            if (!targets.Contains(this))
            {
                targets.Add(this);
            }
        }

        protected virtual void Start()
        {
            // Nothing is read from Path here, and the target counts as loaded as soon as Start
            // runs. EasyAR loads the target image from Path.
            loaded = true;
        }

        protected virtual void OnDestroy()
        {
            targets.Remove(this);
        }

        internal static List<ImageTargetBaseBehaviour> LiveTargets()
        {
            targets.RemoveAll(t => t == null);
            return new List<ImageTargetBaseBehaviour>(targets);
        }

        bool Matches(string name)
        {
            if (string.Equals(Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.IsNullOrEmpty(Path))
            {
                return false;
            }
            string file = System.IO.Path.GetFileNameWithoutExtension(Path);
            return string.Equals(file, name, StringComparison.OrdinalIgnoreCase);
        }

        internal void RaiseFound()
        {
            found = true;
            Debug.Log("EasyAR target found: " + Name);
            if (TargetFound != null)
            {
                TargetFound(this);
            }
        }

        internal void RaiseLost()
        {
            found = false;
            Debug.Log("EasyAR target lost: " + Name);
            if (TargetLost != null)
            {
                TargetLost(this);
            }
        }

        // Host: the camera sees the card (a target's Name, or its Path's file name without extension).
        // Only loaded targets whose tracker runs are found; returns how many were.
        public static int HostFound(string name)
        {
            int count = 0;
            foreach (ImageTargetBaseBehaviour t in LiveTargets())
            {
                if (t.loaded && !t.found && t.Matches(name))
                {
                    ImageTrackerBaseBehaviour tracker = t.Tracker;
                    if (tracker != null && tracker.IsTracking)
                    {
                        t.RaiseFound();
                        count++;
                    }
                }
            }
            return count;
        }

        // Host: the camera loses the card; returns how many tracked targets were lost.
        public static int HostLost(string name)
        {
            int count = 0;
            foreach (ImageTargetBaseBehaviour t in LiveTargets())
            {
                if (t.found && t.Matches(name))
                {
                    t.RaiseLost();
                    count++;
                }
            }
            return count;
        }
    }

    public partial class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }
}
