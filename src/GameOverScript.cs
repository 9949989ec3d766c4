using UnityEngine;

public class GameOverScript : MonoBehaviour {



	// Use this for initialization
	void Start () {
		
		
		int isR = PlayerPrefs.GetInt ("IsRate");
		if (isR == 0) {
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
