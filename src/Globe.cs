/*
 * Saves the target scene name in SceneName, then starts an async load of the Loading scene, which
 * reads that name.
 */
using System;
using UnityEngine;


public class Globe
{
	public static String SceneName;

	public Globe ()
	{
	}

	public static void LoadingScene(String sceneName)
	{
		SceneName = sceneName;
		Application.LoadLevelAsync("Loading");
	}
}
