/*
 * A keyboard demo for a sprite animator. A plays hit, and when hit completes the animator returns
 * to walk or idle, whichever D or W chose last. D and W switch directly and clear the completion
 * callback so it does not fire for those clips.
 */
using UnityEngine;

public class TutorialAnimController : MonoBehaviour {
	tk2dSpriteAnimator anim;
	bool walking = false;
	
	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dSpriteAnimator> ();
	}

	void HitCompleteDelegate ( tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip ) {
		if (walking) {
			anim.Play ("walk");
		} else {
			anim.Play ("idle");
		}
	}

	void animationEvent(tk2dSpriteAnimator sprite,tk2dSpriteAnimationClip clip, int index)
	{
		// Logs the event info of the frame that raised the event, then that frame's index.
		Debug.Log(clip.GetFrame(index).eventInfo);
		Debug.Log(index);
	}


	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.A)) {
			anim.Play ("hit");
			anim.AnimationCompleted =  HitCompleteDelegate;
			anim.AnimationEventTriggered = animationEvent;
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			anim.Play ("walk");
			anim.AnimationCompleted = null;
			walking = true;
		}
		if (Input.GetKeyDown (KeyCode.W)) {
			anim.Play ("idle");
			anim.AnimationCompleted = null;
			walking = false;
		}
	}
}
