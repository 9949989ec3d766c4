/*
 * Pages through help images and leaves help again. curNum picks the sprite whose name is the page
 * number as text. updateSprite hides the previous button on page 1 and the next button on page
 * MaxNum, so the buttons keep curNum within 1..MaxNum. Leaving depends on the GameHelp pref: 0
 * goes back to Main, any other value loads the game scene with LoadGame set.
 */
using UnityEngine;

public class HelpScript : MonoBehaviour {
	private const int MaxNum = 2;
	public tk2dSprite helpSprite;
	private int curNum;
	public tk2dUIUpDownButton preBtn;
	public tk2dUIUpDownButton nextBtn;

	public AudioSource buttonAudio;
	private bool IsSound;

	// Use this for initialization
	void Start () {



		curNum = 1;

		helpSprite.SetSprite (curNum.ToString ());

		// Page 1 has no previous page; the next button keeps whatever state the scene gives it
		// until the first updateSprite.
		preBtn.gameObject.SetActive (false);

		int issound = PlayerPrefs.GetInt ("IsSound");
		
		// A stored IsSound of 0 means sound on, and PlayerPrefs.GetInt also returns 0 for a
		// missing key, so sound starts on by default.
		if (issound == 0) {
			IsSound = true;
		}else{
			IsSound = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKeyUp(KeyCode.Escape)) 
		{
			if(IsSound){
			buttonAudio.Play();
			}
			Globe.LoadingScene("Main");
		}
	}


	private void updateSprite(){
		if (curNum == 1) {
			preBtn.gameObject.SetActive (false);
		}else{
			preBtn.gameObject.SetActive (true);
		}

		if (curNum == MaxNum) {
			nextBtn.gameObject.SetActive (false);
		}else{
			nextBtn.gameObject.SetActive (true);
		}

		helpSprite.SetSprite (curNum.ToString ());
	}

	public void preButton(){
		if(IsSound){
		buttonAudio.Play();
		}
		curNum --;
		this.updateSprite ();
	}

	public void nextButton(){
		if(IsSound){
		buttonAudio.Play();
		}
		curNum ++;
		this.updateSprite ();
	}

	public void fanHui(){
		if(IsSound){
		buttonAudio.Play();
		}

		int gamehelp = PlayerPrefs.GetInt ("GameHelp");
		if (gamehelp == 0) {
			Globe.LoadingScene("Main");
		}else{
			PlayerPrefs.SetInt ("LoadGame",1);
			Globe.LoadingScene("game");
			// GameHelp is reset to 0 so the next exit from help goes to Main.
			PlayerPrefs.SetInt ("GameHelp",0);
		}
	}

}
