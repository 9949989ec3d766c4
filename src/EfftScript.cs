using UnityEngine;

/// <summary>
/// Hides its object after ActiveTimes seconds once made visible. ActiveTimes is static, so every
/// instance shares and counts down the same timer, and it is never reset.
/// </summary>
public class EfftScript : MonoBehaviour {

	public static float ActiveTimes = 5.0f;
	
	public bool visable;
	
	/// <summary>
	/// The times argument is ignored; only visibility is switched on.
	/// </summary>
	public void toActive(int times){
		this.visable=true;
	}
	
	// Use this for initialization
	void Start () {
		
		visable=false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(visable){
			
			ActiveTimes -= Time.deltaTime;
			
			Debug.Log("tttt"+ActiveTimes);
			
			if(ActiveTimes<=0){
				this.visable=false;
				
				this.gameObject.SetActive(false);
			}
		}
	}
}
