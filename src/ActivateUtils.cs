using UnityEngine;

/// <summary>
/// Remembers which worlds the licence server has activated on this device, one PlayerPrefs flag
/// per world ("Activated_land", "Activated_sky", ...). Only a successful activation sets a flag.
/// </summary>
public static class ActivateUtils
{
    private const string keyPrefix = "Activated_";

    public static bool IsCurrentARSceneIsActivate()
    {
        if (Main.sceneType == SceneType.unknow)
        {
            return false;
        }
        return PlayerPrefs.GetInt(KeyOf(Main.sceneType), 0) == 1;
    }

    public static void ActivateScene(SceneType sceneType)
    {
        if (sceneType == SceneType.unknow)
        {
            Debug.LogWarning("ActivateScene: unknown world, nothing saved");
            return;
        }
        PlayerPrefs.SetInt(KeyOf(sceneType), 1);
        PlayerPrefs.Save();
    }

    private static string KeyOf(SceneType sceneType)
    {
        return keyPrefix + sceneType.ToString();
    }
}
