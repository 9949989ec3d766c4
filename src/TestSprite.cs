using UnityEngine;

public class TestSprite : MonoBehaviour {

	tk2dSprite sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<tk2dSprite> ();
	}
	
	// Update is called once per frame
	void Update () {
		// A turns the sprite red; S sets it back to white.
		if (Input.GetKeyDown (KeyCode.A)) {
			sprite.color = Color.red;
		}
		if (Input.GetKeyDown (KeyCode.S)) {
			sprite.color = Color.white;
		}
	}
}
