// Stand-in for the 2D Toolkit's runtime, which can't be had here: placeholder sprites that keep the
// name of the sprite they show (there is no art), text meshes, UI buttons that the host clicks, and
// the empty types that the scripts name.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {
	/// <summary>The mesh's size: the placeholder sprite is a unit square.</summary>
	public Vector3 scale = new Vector3(1, 1, 1);
	public string spriteName;

	public void SetSprite (string name) {
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = new Color(1, 1, 1);
}

public class tk2dUIItem : MonoBehaviour {
	public event Action OnClick;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	/// <summary>What the toolkit's UI manager does when a touch lands on the item.</summary>
	public void SimulateClick () {
		if (OnClick != null) {
			OnClick();
		}
		if (sendMessageTarget != null) {
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		}
	}
}

public class tk2dCamera : MonoBehaviour { }

public class tk2dSpriteAnimator : MonoBehaviour {
	/// <summary>Each placeholder clip is one frame, a sprite named as the clip.</summary>
	public void Play (string name) {
		GetComponent<tk2dBaseSprite>().SetSprite(name);
	}

	public void Stop () { }
}

public class tk2dSpriteCollectionData { }
