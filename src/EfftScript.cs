using UnityEngine;

/// <summary>
/// Hides its object after the given seconds, or ActiveTimes seconds when none is given, once made
/// visible. Each instance counts down its own time, which restarts at each toActive.
/// </summary>
public class EfftScript : MonoBehaviour {

	public static float ActiveTimes = 5.0f;
	
	private float leftTimes;
	
	public bool visable;
	
	/// <summary>
	/// Shows the object again for times seconds.
	/// </summary>
	public void toActive(int times){
		this.visable=true;
		leftTimes = times > 0 ? times : ActiveTimes;
		this.gameObject.SetActive(true);
	}
	
	// Use this for initialization
	void Start () {
		
		visable=false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(visable){
			
			leftTimes -= Time.deltaTime;
			
			Debug.Log("tttt"+leftTimes);
			
			if(leftTimes<=0){
				this.visable=false;
				
				this.gameObject.SetActive(false);
			}
		}
	}
}
