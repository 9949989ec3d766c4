/*
 * Plays a one-shot pulse. toScale starts it, and Update eases the scale up to 100 units larger on
 * each axis, then back to the starting scale. While a pulse runs, further toScale calls are
 * ignored.
 */
using UnityEngine;

public class RemaScript : MonoBehaviour {

	public const int Speed = 30;

	private Vector3 NomScale;
	private Vector3 NewScale;
	private bool IsScale;
	private bool IsXiao;

	// Use this for initialization
	void Start () {
		NomScale = transform.localScale;
		NewScale = new Vector3 (NomScale.x + 100, NomScale.y + 100, NomScale.z + 100);

		IsScale = false;
		
		
		IsXiao = false;
	}



	public void toScale(){
		if (IsScale) {
			return;
		}
		IsScale = true;
	}

	// Update is called once per frame
	void Update () {
	
		if (IsScale) {
			if(!IsXiao){
				// At 60 fps the factor is 30/60 = 0.5, so about half of the gap closes each frame.
				// The phase switches once the gap drops below 1.
				transform.localScale = Vector3.Lerp(transform.localScale,NewScale,Time.deltaTime * Speed);
				
				float dis = Vector3.Distance(transform.localScale,NewScale);
				if(dis < 1){
					IsXiao = true;
				}
			}else{
				transform.localScale = Vector3.Lerp(transform.localScale,NomScale,Time.deltaTime * Speed);
				
				float dis = Vector3.Distance(transform.localScale,NomScale);
				if(dis < 1){
					IsXiao = false;
					IsScale = false;
				}

			}
			
			
			
		}
	}
}
