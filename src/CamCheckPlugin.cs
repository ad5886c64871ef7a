/*
 * Checks camera, external-write and microphone permissions by calling methods on the current Unity
 * Android activity, then hands control to a supplied callback. Init fetches UnityPlayer's static
 * currentActivity only when it is missing and caches it in the two fields. Each check calls Init
 * first, so the activity object exists before it is used. When a check returns false, the matching
 * open method is called on the activity. The callback then runs at once, with no wait for any
 * result. It also runs when the Java call throws, so callers move on in every outcome inside the
 * try.
 */
using System;
using UnityEngine;

public class CamCheckPlugin : Singleton<CamCheckPlugin>
{
    AndroidJavaClass jc;
    AndroidJavaObject jo;


    /// <summary>
    /// Each field is filled only while it is null, so repeated calls reuse the same Java objects.
    /// The method returns true in every path.
    /// </summary>
    public bool Init()
    {
        if (null == jc)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        if (null == jo)
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return true;
    }

    public void Uninit()
    {

    }

    public void ChkCam(Action next)
    {
        Init();
        try
        {
            // The denied and granted branches both call next, so the flow goes on either way. Only
            // the granted branch logs an error when next is null.
            bool _is_has_permission = jo.Call<bool>("checkCamera");
            if (!_is_has_permission)
            {
                Debug.Log("[check] no camera permission");
                jo.Call("openCamera");
                if (null != next) next();
            }
            else
            {
                Debug.Log("[check] has camera permission");
                if (null != next) next();
                else Debug.LogError("[err] Assign next step action first !!!");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[err] err in checkcam : " + e.Message);
            if (null != next) next();
        }
    }


    public void ChkWrite(Action next)
    {
        Init();
        try
        {
            bool _is_has_permission = jo.Call<bool>("checkWriteExternal");
            if (!_is_has_permission)
            {
                Debug.Log("[check] no write permission");
                jo.Call("openWriteExternal");
                if (null != next) next();
            }
            else
            {
                Debug.Log("[check] has write permission");
                if (null != next) next();
                else Debug.LogError("[err] Assign next step action first !!!");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[err] err in write : " + e.Message);
            if (null != next) next();
        }
    }

    public void ChkMic(Action next)
    {
        Init();
        try
        {
            bool _is_has_permission = jo.Call<bool>("checkMicrophone");
            if (!_is_has_permission)
            {
                Debug.Log("[check] no Microphone permission");
                jo.Call("openMicrophone");
                if (null != next) next();
            }
            else
            {
                Debug.Log("[check] has Microphone permission");
                if (null != next) next();
                else Debug.LogError("[err] Assign next step action first !!!");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[err] err in Microphone : " + e.Message);
            if (null != next) next();
        }
    }
}
