// Stand-in for 2D Toolkit (tk2d): the sprite, text, animation and UI members that src/ calls. Nothing is
// drawn; each keeps what it was told to show, for the host and the tests.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName;

	public void SetSprite(string name) => spriteName = name;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	// The text that the last Commit put on screen.
	public string shown = "";

	public void Commit() => shown = text;
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}

public class tk2dUIUpDownButton : MonoBehaviour
{
	public GameObject upStateGO;
	public GameObject downStateGO;
}

// Setting IsOn to a new value raises OnToggle; a tap flips it.
public class tk2dUIToggleButton : MonoBehaviour
{
	bool isOn;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get => isOn;
		set
		{
			if (isOn == value) return;
			isOn = value;
			OnToggle?.Invoke(this);
		}
	}
}

// Clips have no frames: a clip that is played completes at the animator's next Update.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	public tk2dSpriteAnimationClip CurrentClip;
	bool playing;

	public void Play(string name)
	{
		CurrentClip = new tk2dSpriteAnimationClip { name = name };
		playing = true;
	}

	void Update()
	{
		if (!playing) return;
		playing = false;
		AnimationCompleted?.Invoke(this, CurrentClip);
	}
}

public class tk2dSpriteAnimationClip
{
	public string name;

	public tk2dSpriteAnimationFrame GetFrame(int index) => new tk2dSpriteAnimationFrame();
}

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}

public class tk2dUIAudioManager
{
	public static readonly tk2dUIAudioManager Instance = new tk2dUIAudioManager();

	// Whether UI clicks sound; no click sound is played here, so nothing is kept.
	public void setIsSound(bool value)
	{
	}
}

public class tk2dSpriteCollectionData
{
}
