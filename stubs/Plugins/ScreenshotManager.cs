// Replacement for the ScreenshotManager plug-in: captures the screen, waits for the player's yes (1) or no (-1), saves the picture to the album as a PNG file.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public enum SaveStatus
{
    NOTSAVED,
    SAVED
}

public partial class ScreenshotManager : MonoBehaviour
{
    public static ScreenshotManager instance;

    public static event Action<Texture2D> OnScreenshotTaken;
    public static event Action<string> OnScreenshotSaved;

    public static SaveStatus saved = SaveStatus.NOTSAVED;

    // 0 while the player decides; 1 saves the picture, -1 drops it.
    public int waitForYesToSaveScreenShot;

    static ScreenshotManager()
    {
        Engine.Resetting += () =>
        {
            instance = null;
            OnScreenshotTaken = null;
            OnScreenshotSaved = null;
            saved = SaveStatus.NOTSAVED;
        };
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    // The folder a picture of this album goes to on the device.
    public static string AlbumFolder(string albumName)
    {
        return Path.Combine(Engine.DeviceFolder, "DCIM", string.IsNullOrEmpty(albumName) ? "Screenshots" : albumName);
    }

    // Captures screenArea (the whole screen when it is empty) at the end of this frame.
    public static void SaveScreenshot(string fileName, string albumName = "MyScreenshots", string fileType = "jpg", Rect screenArea = default(Rect))
    {
        if (instance == null)
        {
            instance = new GameObject("ScreenshotManager").AddComponent<ScreenshotManager>();
        }
        instance.waitForYesToSaveScreenShot = 0;
        instance.StartCoroutine(instance.GrabScreenshot(fileName, albumName, fileType, screenArea));
    }

    IEnumerator GrabScreenshot(string fileName, string albumName, string fileType, Rect screenArea)
    {
        yield return new WaitForEndOfFrame();

        if (screenArea.width <= 0 || screenArea.height <= 0)
        {
            screenArea = new Rect(0, 0, Screen.width, Screen.height);
        }
        var texture = new Texture2D((int)screenArea.width, (int)screenArea.height, TextureFormat.RGB24, false);
        texture.ReadPixels(screenArea, 0, 0);
        texture.Apply();
        Debug.Log("ScreenshotManager: screen captured " + texture.width + "x" + texture.height);
        if (OnScreenshotTaken != null)
        {
            OnScreenshotTaken(texture);
        }

        while (waitForYesToSaveScreenShot == 0)
        {
            yield return null;
        }
        int answer = waitForYesToSaveScreenShot;
        waitForYesToSaveScreenShot = 0;
        if (answer < 0)
        {
            saved = SaveStatus.NOTSAVED;
            Debug.Log("ScreenshotManager: not saved");
            yield break;
        }

        // fileType is handed to GrabScreenshot but never read, so even the default "jpg" gives PNG
        // bytes under a .png name, unlike the plug-in, which encodes and names the file by
        // fileType.
        string path = Path.Combine(AlbumFolder(albumName), fileName + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".png");
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, texture.EncodeToPNG());
            saved = SaveStatus.SAVED;
            Debug.Log("ScreenshotManager: saved " + path);
        }
        catch (Exception e)
        {
            saved = SaveStatus.NOTSAVED;
            Debug.LogError("ScreenshotManager: saving " + path + " failed: " + e.Message);
        }
        if (OnScreenshotSaved != null)
        {
            OnScreenshotSaved(path);
        }
    }
}
