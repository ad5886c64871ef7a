/*
 * Decides at startup whether Everyplay may be initialised and which device models it is blocked
 * on. Start runs at most one remote check per app run. It reads a cached version file, fetches the
 * remote version and downloads the blacklist only when the remote version is newer or the cached
 * list is missing. It then reloads the list from disk into a static list and calls ConfigInitOver.
 * That step may initialise Everyplay and always sets InitOver. Every file step is a coroutine that
 * reports back through a callback, so the steps are chained inside nested lambdas.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using System;
using SimpleJson;

public class EveryPlayBlackListManager : MonoBehaviour
{

    #region square

    /// <summary>
    /// Lazily finds a scene object with this name, or creates one and adds the component, so
    /// callers can use the manager even if no scene contains it.
    /// </summary>
    public static EveryPlayBlackListManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = GameObject.Find("EveryPlayBlackListManager");
                if (go == null)
                {
                    var created = new GameObject("EveryPlayBlackListManager");
                    instance = created.AddComponent<EveryPlayBlackListManager>();
                }
                else
                {
                    instance = go.GetComponent<EveryPlayBlackListManager>();
                }
            }
            return instance;
        }
    }
    #endregion
    private static EveryPlayBlackListManager instance;
    public static bool InitOver = false;
    /// <summary>
    /// This flag is static, so only the first Start in a run starts the network check. Later
    /// instances just mark initialisation as finished.
    /// </summary>
    public static bool CanSendRequest = true;
    public static List<string> EveryPlayDeviceBlackList = new List<string>();
    public static bool IsSupportThisDevice = false;
    public static string deviceModel = null;

    void Start()
    {
        if (CanSendRequest)
        {
            CheckVersionBeforeEveryPlayInit();
            CanSendRequest = false;
        }
        else
        {
            InitOver = true;
        }
    }
    const string versionTxtName = "everyPlayVersion.txt";
    const string blackListTxtName = "everyPlayBlackList.txt";

    /// <summary>
    /// The config folder must exist before any file is read or written.
    /// </summary>
    public void CheckVersionBeforeEveryPlayInit()
    {
        CreateConfigRootPath();
        StartCoroutine(LoadFile(versionTxtName, (fileString, fileExist) =>
         {
             // A value of -1 stands for "no cached version". Any remote version of 0 or more is
             // newer, so the first run downloads the list.
             int curVersion = -1;
             if (fileExist)
             {
                 if (fileString != null)
                 {
                     JsonObject data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileString);
                     curVersion = int.Parse(data["everyplayblackListVersion"].ToString());
                 }
                 else
                 {
                     // The cached version file exists but could not be read, so initialisation
                     // finishes without contacting the server.
                     ConfigInitOver(false);
                     return;
                 }
             }

             StartCoroutine(DownLoadVersionConfigFromNet(curVersion, (isOk) =>
             {
                 if (isOk)
                 {
                     StartCoroutine(LoadFile(blackListTxtName, (fString, fExist) =>
                      {
                          if (fExist)
                          {
                              if (fString != null)
                              {
                                  // The list is cleared before it is filled, so entries from an
                                  // earlier load are not kept twice.
                                  EveryPlayDeviceBlackList.Clear();
                                  JsonObject data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(fString);
                                  JsonArray arrayInfo = (JsonArray)data["BlackList"];
                                  for (int i = 0; i < arrayInfo.Count; i++)
                                  {
                                      string modelName = arrayInfo[i].ToString();
                                      EveryPlayDeviceBlackList.Add(modelName);
                                  }
                                  ConfigInitOver(true);
                              }
                              else
                              {
                                  ConfigInitOver(false);
                              }
                          }
                          else
                          {
                              ConfigInitOver(false);
                          }
                      }));
                 }
                 else
                 {
                     ConfigInitOver(false);
                 }
             }));
         }));
    }

    /// <summary>
    /// Everyplay is initialised only when a settings asset named EveryplaySettings is found,
    /// enabled and valid. InitOver becomes true whatever the outcome, so waiting code is released
    /// even when the config failed.
    /// </summary>
    public void ConfigInitOver(bool isOK)
    {
        EveryplaySettings es = (EveryplaySettings)Resources.Load("EveryplaySettings");
        if (es != null && es.IsEnabled && es.IsValid)
            Everyplay.Initialize();
        InitOver = true;
    }

    public bool IsIOS
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
    /// <summary>
    /// The platform folder is chosen at runtime: the iOS player uses the ios path and every other
    /// platform uses the android path.
    /// </summary>
    public string GetURL(string name)
    {
        if (IsIOS)
        {
            return "http://update.example/update/ar_promotion_test/ios/" + name;
        }
        else
        {
            return "http://update.example/update/ar_promotion_test/android/" + name;
        }
    }

    public string GetSavePath(string url)
    {
        // Both file names already end in .txt, so the name is kept as it is. For example,
        // "everyPlayVersion.txt" is saved as
        // <persistentDataPath>/EveryConfig/everyPlayVersion.txt.
        string savePath = Path.ChangeExtension(url, ".txt");
        return Application.persistentDataPath +"/EveryConfig/" + savePath;
    }
    public string GetFile(string cardname)
    {
        return "file:///" + Application.persistentDataPath + "/EveryConfig/" + cardname;
    }

    public string GetFilePath(string cardname)
    {
        return Application.persistentDataPath + "/EveryConfig/" + cardname;
    }
    public void CreateConfigRootPath()
    {
        string savePath = Application.persistentDataPath + "/EveryConfig/";
        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }
    }


    /// <summary>
    /// Gets the remote version JSON and compares its everyplayblackListVersion with curVersion. The
    /// callback receives true only when a usable blacklist file is known to be on disk afterwards.
    /// </summary>
    IEnumerator DownLoadVersionConfigFromNet(int curVersion, Action<bool> callBack)
    {
        string LoadUrl = GetURL(versionTxtName);
        Debug.Log("Url: " + LoadUrl);
        WWW v = new WWW(LoadUrl);
        yield return v;
        if (v.error != null)
        {
            Debug.Log("error:" + v.error);
            callBack(false);
            v.Dispose();
            yield break;
        }
        if (v.isDone)
        {
            JsonObject data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(v.text);
            int newVersion = int.Parse(data["everyplayblackListVersion"].ToString());
            Debug.Log(newVersion+ " version " + curVersion);
            // The new version file is saved only once the list is downloaded, so a failed download
            // is tried again on the next run.
            if (newVersion > curVersion)
            {
                string ph = GetSavePath(versionTxtName);
                yield return StartCoroutine(DownLoadEveryDetailFromNet((isOk) =>
                {
                    if (isOk)
                    {
                        WriteFile(v.bytes, ph);
                        Debug.Log("Save Path" + ph);
                    }
                    callBack(isOk);
                }));
            }
            else if (!File.Exists(GetFilePath(blackListTxtName)))
            {
                // The remote version is not newer, but the cached list is missing, so only the
                // list is downloaded again. The version file is left as it is.
                Debug.Log("File Not Exist ");
                yield return StartCoroutine(DownLoadEveryDetailFromNet(callBack));
            }
            else
            {
                callBack(true);
            }
        }
        else
        {
            callBack(false);
        }
        // Any asset bundle is unloaded on paths that do not break out early; the request is
        // disposed on every path.
        if (v.assetBundle)
        {
            v.assetBundle.Unload(true);
        }
        v.Dispose();
    }

    /// <summary>
    /// The callback reports (null, false) when the file does not exist, (null, true) when it exists
    /// but could not be read, and (text, true) on success.
    /// </summary>
    IEnumerator LoadFile(string fileName, Action<string, bool> callBack)
    {
        Debug.Log("LoadFile: " + fileName);
        if (!File.Exists(GetFilePath(fileName)))
        {
            Debug.Log("File Not Exist ");
            callBack(null, false);
            yield break;
        }
        string LoadUrl = GetFile(fileName);
        Debug.Log("Url: " + LoadUrl);
        WWW v = new WWW(LoadUrl);
        yield return v;
        if (v.error != null)
        {
            Debug.Log("error:" + v.error);
            callBack(null, true);
            v.Dispose();
            yield break;
        }
        if (v.isDone)
        {
            callBack(v.text, true);
        }
        else
        {
            callBack(null, true);
        }
        if (v.assetBundle)
        {
            v.assetBundle.Unload(true);
        }
        v.Dispose();
    }
    IEnumerator DownLoadEveryDetailFromNet(Action<bool> callBack)
    {
        string LoadUrl = GetURL(blackListTxtName);
        Debug.Log("DownLoadEveryDetailFromNet Url: " + LoadUrl);
        WWW v = new WWW(LoadUrl);
        yield return v;
        if (v.error != null)
        {
            Debug.Log("error:" + v.error);
            callBack(false);
            v.Dispose();
            yield break;
        }
        if (v.isDone)
        {
            string ph = GetSavePath(blackListTxtName);
            WriteFile(v.bytes, ph);
            Debug.Log("Save Path" + ph);
            callBack(true);
        }
        else
        {
            callBack(false);
        }
        if (v.assetBundle)
        {
            v.assetBundle.Unload(true);
        }
        v.Dispose();
    }

    /// <summary>
    /// Any existing file is deleted and then rewritten in full. Exceptions are only logged, so
    /// callers still treat the write as successful.
    /// </summary>
    public void WriteFile(byte[] bytes, string path)
    {
        try
        {
            string directoryName = Path.GetDirectoryName(path);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            using (FileStream outStream = new FileStream(path, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(outStream))
                {
                    writer.Write(bytes);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("save to " + path + " failed, due to " + ex.Message);
        }
    }


    /// <summary>
    /// The result is worked out once, on the first call, and cached through deviceModel. If that
    /// call happens before the blacklist has loaded, the model is not found and true stays cached
    /// for the rest of the run.
    /// </summary>
    public static bool DeviceIsSupportInEveryplay()
    {
        if(deviceModel != null)
        {
            return IsSupportThisDevice;
        }

        deviceModel = SystemInfo.deviceModel;

        if (EveryPlayDeviceBlackList.Contains(deviceModel))
        {
            IsSupportThisDevice = false;
        }
        else
        {
            IsSupportThisDevice = true;
        }
        return IsSupportThisDevice;
    }
}
