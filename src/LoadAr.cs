/*
 * Loads the scene named in the static field. It first clears the download cache and unused assets,
 * then collects garbage, so memory is freed before the load.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadAr : MonoBehaviour 
{
	/// <summary>
	/// Must be set before this component's Start runs.
	/// </summary>
	public static string scence;

	void Start()
	{
		StartCoroutine(loadScene());
	}

	IEnumerator loadScene()
	{
		Caching.CleanCache();
		AsyncOperation asy = Resources.UnloadUnusedAssets();
		yield return asy;
		GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(scence);
		yield return async;
	}
}
