/*
 * Runs in the Loading scene. It starts an async load of Globe.SceneName and copies the load's
 * progress to the bar and a percent label each frame.
 */
using System.Collections;
using UnityEngine;

public class LoadingScript : MonoBehaviour {
	
	public tk2dUIProgressBar progress;
	public tk2dTextMesh progressText;
	public int progressCount;
	AsyncOperation async = null;
	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.Portrait;
		progress.Value = 0;
		// loadScene assigns async before its first yield, so async is set before Update reads it.
		StartCoroutine(loadScene());
	}
	
	IEnumerator loadScene(){
		async = Application.LoadLevelAsync (Globe.SceneName);
		yield return async;
	}
	
	// Update is called once per frame
	void Update () {
		progress.Value = async.progress;
		// A progress of 0.9 becomes 90 and shows as "90%".
		progressCount = ((int)(async.progress * 100));
		progressText.text = progressCount.ToString()+"%";
		progressText.Commit();
	}
}
