/*
 * Drives the main menu. Background audio and the click sound follow the IsSound pref, where 0
 * means on. The menu buttons route through Globe.LoadingScene to the game or Help scene. Play
 * reveals the start panel and hides Load when the GameData pref is 0. Escape sends message 3 to
 * the current Android activity.
 */
using UnityEngine;

public class MainSceneScript : MonoBehaviour {

	private bool IsSound;
	
	public GameObject StartObject;
	public GameObject NewObject;
	public GameObject LoadObject;
	public GameObject StartBtn;
	public AudioSource buttonAudio;

	// Use this for initialization
	void Start () {

		StartObject.SetActive (false);

		StartBtn.SetActive (true);

		Screen.orientation = ScreenOrientation.Portrait;

		int issound = PlayerPrefs.GetInt ("IsSound");

		if (issound == 0) {
			IsSound = true;
			// audio is the component's own AudioSource; buttonAudio is the separate click sound.
			audio.Play();
		}else{
			IsSound = false;
			audio.Stop();
		}
	}

	public void message(string name)
	{
		Debug.Log("test="+name);
	}

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyUp(KeyCode.Escape)) 
		{
			if(IsSound){
				buttonAudio.Play();
			}
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
			AndroidJavaObject  jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			jo.Call ("sendHandlerMessage",3);
		}

	}

	void OnPlayDown() {
	}

	void OnPlayClick() {
		if(IsSound){
			buttonAudio.Play();
		}
		int gamedata = PlayerPrefs.GetInt ("GameData");
		StartObject.SetActive (true);
		StartBtn.SetActive (false);

		// GameData 0 leaves only the new-game choice visible.
		if (gamedata == 0) {
			LoadObject.SetActive (false);
		}
	}

	public void OnNewBtnClick(){
		if(IsSound){
			buttonAudio.Play();
		}
		Globe.LoadingScene ("game");

	}

	public void OnLoadBtnClick(){
		if(IsSound){
			buttonAudio.Play();
		}
		OnLoadGame ();
	}
	
	void OnStoreClick() {
	}
	
	void OnHelpClick() {
		if(IsSound){
			buttonAudio.Play();
		}
		Globe.LoadingScene ("Help");
	}

	void OnGUI()
	{
		
	}

	/// <summary>
	/// Scales fractions of the screen to pixels: on a 1080x1920 screen, (0.5, 0.25, 0.5, 0.1) gives
	/// x 540, y 480, width 540 and height 192.
	/// </summary>
	Rect getBounds ( float x, float y, float w, float h ) {
		float width = Screen.width;
		float height = Screen.height;
		return new Rect ( width * x, height * y, width * w, height * h );
	}


	public void OnLoadGame(){
	

		// LoadGame is set to 1 here; OnNewBtnClick loads the same scene without touching it.
		PlayerPrefs.SetInt ("LoadGame",1);
		Globe.LoadingScene ("game");



	}
}
