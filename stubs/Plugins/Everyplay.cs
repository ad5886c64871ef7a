// Stand-in for Everyplay: a device that can record the screen; a recording leaves its session video where Everyplay keeps it.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static partial class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);

    public static event ReadyForRecordingDelegate ReadyForRecording;

    static bool supported = true;
    static bool recording;
    static string sessionFolder;
    static int recordedFrames;
    static float startTime;

    static Everyplay()
    {
        Engine.EndOfFrame += () =>
        {
            if (recording)
            {
                recordedFrames++;
            }
        };
        Engine.Resetting += () =>
        {
            supported = true;
            recording = false;
            sessionFolder = null;
            ReadyForRecording = null;
        };
    }

    // Host setting: whether this device can record (true by default).
    public static void HostSetRecordingSupported(bool isSupported)
    {
        supported = isSupported;
        RaiseReady();
    }

    public static void Initialize()
    {
        Debug.Log("Everyplay initialized");
        RaiseReady();
    }

    public static bool IsRecordingSupported()
    {
        // This gives only the host setting or its default of true, unlike Everyplay, which reports
        // whether the device itself can record.
        return supported;
    }

    public static void StartRecording()
    {
        if (!supported)
        {
            Debug.Log("Everyplay: recording is not supported on this device");
            return;
        }
        if (recording)
        {
            return;
        }
        // Only the latest session is kept, as Everyplay does.
        string sessions = SessionsFolder();
        if (Directory.Exists(sessions))
        {
            Directory.Delete(sessions, true);
        }
        sessionFolder = Path.Combine(sessions, DateTime.Now.Ticks.ToString());
        Directory.CreateDirectory(sessionFolder);
        recording = true;
        recordedFrames = 0;
        startTime = Time.time;
        Debug.Log("Everyplay start recording");
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            return;
        }
        recording = false;
        float seconds = Time.time - startTime;
        string file = Path.Combine(sessionFolder, "screen-0.mp4");
        // The file holds only a file-type box and a text note about the frame count and length,
        // with no video track, unlike Everyplay, which records the screen into the session's
        // video.
        File.WriteAllBytes(file, VideoFile(recordedFrames, seconds));
        Debug.Log("Everyplay stop recording: " + file + " (" + recordedFrames + " frames, " + seconds.ToString("0.0") + " s)");
    }

    static string SessionsFolder()
    {
        return Application.persistentDataPath.Replace("files", "cache") + "/sessions";
    }

    static void RaiseReady()
    {
        if (ReadyForRecording != null)
        {
            ReadyForRecording(supported);
        }
    }

    // An MP4 file type box followed by a free box that notes what was recorded.
    static byte[] VideoFile(int frames, float seconds)
    {
        var stream = new MemoryStream();
        WriteBox(stream, "ftyp", Encoding.ASCII.GetBytes("isom\0\0\u0002\0isomiso2mp41"));
        WriteBox(stream, "free", Encoding.UTF8.GetBytes("Everyplay stand-in recording: " + frames + " frames, " + seconds.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s"));
        return stream.ToArray();
    }

    static void WriteBox(Stream stream, string type, byte[] payload)
    {
        int size = 8 + payload.Length;
        stream.WriteByte((byte)(size >> 24));
        stream.WriteByte((byte)(size >> 16));
        stream.WriteByte((byte)(size >> 8));
        stream.WriteByte((byte)size);
        byte[] name = Encoding.ASCII.GetBytes(type);
        stream.Write(name, 0, name.Length);
        stream.Write(payload, 0, payload.Length);
    }
}

public partial class EveryplaySettings : UnityEngine.Object
{
    public string clientId = string.Empty;
    public bool androidSupportEnabled = true;

    public bool IsEnabled
    {
        get { return androidSupportEnabled; }
    }

    public bool IsValid
    {
        get { return !string.IsNullOrEmpty(clientId); }
    }
}
