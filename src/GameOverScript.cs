using UnityEngine;

public class GameOverScript : MonoBehaviour {



	// Use this for initialization
	void Start () {
		
		
		// An unset IsRate reads as 0, so the activity gets message 4 once; IsRate is then stored
		// as 1 to block repeats.
		int israte = PlayerPrefs.GetInt ("IsRate");
		if (israte == 0) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
			AndroidJavaObject  jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			jo.Call ("sendHandlerMessage",4);

			PlayerPrefs.SetInt("IsRate",1);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
