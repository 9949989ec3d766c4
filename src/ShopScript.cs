/*
 * A shop panel that spends the ShuiJing balance: Che costs 300 and Shi costs 500. Each purchase
 * rereads the saved balance and returns if it is too low. Otherwise it saves the new balance,
 * updates lvText and notifies GameMain by SendMessage.
 */
using UnityEngine;

public class ShopScript : MonoBehaviour {
	
	public GameObject GameMain;
	
	public tk2dTextMesh lvText;

	public tk2dUIUpDownButton Che;
	public tk2dUIUpDownButton Shi;

	private int lvCount;

	// Use this for initialization
	void Start () {
		lvCount = PlayerPrefs.GetInt ("ShuiJing");
		lvText.text = lvCount.ToString();
		lvText.Commit();

		// The buttons are disabled only at Start; each handler checks the price again.
		if (lvCount < 300) {
			Che.enabled = false;
		}
		if (lvCount < 500) {
			Shi.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		

	}
	
	public void ButtonChe(){
		
		// Example: 800 saved becomes 500 after Che, which is just enough for one Shi.
		lvCount = PlayerPrefs.GetInt ("ShuiJing");
		if (lvCount < 300) {
			return;
		}
		lvCount -= 300;
		
		lvText.text = lvCount.ToString();
		lvText.Commit();
		
		PlayerPrefs.SetInt ("ShuiJing",lvCount);
		
		GameMain.SendMessage ("ShopBuyChe");

		

	}
	public void ButtonShi(){

		lvCount = PlayerPrefs.GetInt ("ShuiJing");
		if (lvCount < 500) {
			return;
		}
		lvCount -= 500;

		lvText.text = lvCount.ToString();
		lvText.Commit();

		PlayerPrefs.SetInt ("ShuiJing",lvCount);

		GameMain.SendMessage ("ShopBuyShi");


	}
	
	public void ExitShop(){

	GameMain.SendMessage ("exitShop");
	}


}
