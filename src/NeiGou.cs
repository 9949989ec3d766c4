/*
 * A store panel that spends and adds to the saved ShuiJing balance. Start reads the balance, shows
 * it and caches the Android activity for the buy buttons. Those buttons pass a product id to the
 * activity's buyItem. TestAndroid credits the amount for a product id and tells GameMain to
 * refresh. The R purchase costs 300 and sends addRema. The S purchase costs 3500 and can be made
 * once, tracked by the ShiRen pref.
 */
using UnityEngine;

public class NeiGou : MonoBehaviour {

	public const string GOLD1 = "green1";
	public const string GOLD2 = "green2";
	public const string GOLD3 = "green3";
	public const string GOLD4 = "green4";
	public const string GOLD5 = "green5";

	public tk2dUIUpDownButton buttonR;
	public tk2dUIUpDownButton buttonS;
	
	int ShuiJing;
	int HuangShuiJing;
	public GameObject GameMain;
	public tk2dTextMesh ShuijingText;
	public tk2dTextMesh huangShuijingText;

	AndroidJavaObject JObject;

	// Use this for initialization
	void Start () {
		ShuiJing = PlayerPrefs.GetInt ("ShuiJing");
		
		// buttonR is disabled only here; ButtonR50 checks the balance again on every press.
		if (ShuiJing < 300) {
			buttonR.enabled = false;
		}



		ShuijingText.text = ShuiJing.ToString();
		ShuijingText.Commit();
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
		
		// JObject is set only here, so the buy buttons depend on Start having run.
		JObject = jc.GetStatic<AndroidJavaObject> ("currentActivity");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void ExitNeiGou(){
		transform.gameObject.SetActive(false);
	}

	public void Buy(){
	}

	public void Button6(){
		JObject.Call ("buyItem",GOLD1);
	}

	public void Button25(){
		JObject.Call ("buyItem",GOLD2);
	}

	public void Button68(){
		JObject.Call ("buyItem",GOLD3);
	}

	public void Button128(){
		JObject.Call ("buyItem",GOLD4);
	}

	public void Button328(){


	}

	public void ButtonR50(){
		if (ShuiJing < 300) {
			return;
		}
		// Example: 450 becomes 150, which is saved and shown before GameMain gets addRema and
		// updateShuiJing.
		ShuiJing -= 300;
		PlayerPrefs.SetInt ("ShuiJing",ShuiJing);
		
		ShuijingText.text = ShuiJing.ToString();
		ShuijingText.Commit();
		
		GameMain.SendMessage ("addRema");
		
		GameMain.SendMessage ("updateShuiJing");
		
	}

	public void ButtonS50(){
		if (ShuiJing < 3500) {
			return;
		}

		int shiren = PlayerPrefs.GetInt ("ShiRen");
		
		// ShiRen 0 means not yet bought. After it is set to 1, the button shows its pressed state
		// and is disabled, and later calls spend nothing.
		if (shiren == 0) {

			PlayerPrefs.SetInt ("ShiRen",1);

			ShuiJing -= 3500;
			PlayerPrefs.SetInt ("ShuiJing",ShuiJing);
			
			buttonS.upStateGO.SetActive(false);
			buttonS.downStateGO.SetActive(true);
			buttonS.enabled = false;
			
			ShuijingText.text = ShuiJing.ToString();
			ShuijingText.Commit();
		}
		
		
	}

	public void TestAndroid(string result)
	{
		Debug.Log(result);

		// Rereads the saved balance, so the credit adds to the stored value rather than to the
		// field. green1, green2 and green3 add 2000, 5000 and 15000; any other id adds nothing but
		// the balance is still saved and shown.
		ShuiJing = PlayerPrefs.GetInt ("ShuiJing");
		switch(result){
		case GOLD1:
			ShuiJing += 2000;
			break;
		case GOLD2:
			ShuiJing += 5000;
			break;
		case GOLD3:
			ShuiJing += 15000;
			break;
		}

		PlayerPrefs.SetInt ("ShuiJing",ShuiJing);
		
		ShuijingText.text = ShuiJing.ToString();
		ShuijingText.Commit();
		
		GameMain.SendMessage ("updateShuiJing");
	}
}
