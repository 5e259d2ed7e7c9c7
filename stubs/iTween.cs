// Stand-in for the iTween tween library, which can't be had here: each tween is a component on its
// target that eases a position, a scale or a value over its time, frame by frame, and then removes
// itself. Tweens without an "easetype" are linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeInOutElastic }
	public enum LoopType { none }

	static GameObject cameraFade;
	static float cameraFadeAlpha;

	string type;
	Hashtable args;
	Vector3 from, to;
	EaseType easeType;
	float time, elapsed, eased;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveBy (GameObject target, Vector3 amount, float time) {
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy (GameObject target, Hashtable args) {
		Launch(target, "moveby", args, new Vector3(), (Vector3)args["amount"]);
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		Launch(target, "move", args, target.transform.position, (Vector3)args["position"]);
	}

	public static void ScaleTo (GameObject target, Hashtable args) {
		Launch(target, "scale", args, target.transform.localScale, (Vector3)args["scale"]);
	}

	/// <summary>Sends "onupdate" with the value to "onupdatetarget" (else the target) each frame.</summary>
	public static void ValueTo (GameObject target, Hashtable args) {
		Launch(target, "value", args, new Vector3(Convert.ToSingle(args["from"]), 0, 0), new Vector3(Convert.ToSingle(args["to"]), 0, 0));
	}

	public static Texture2D CameraTexture (Color color) {
		return new Texture2D();
	}

	/// <summary>Adds the full-screen overlay to the scene; it is clear until a fade.</summary>
	public static GameObject CameraFadeAdd (Texture2D texture) {
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFadeAlpha = 0;
		return cameraFade;
	}

	/// <summary>The overlay's alpha goes from amount to 0.</summary>
	public static void CameraFadeFrom (float amount, float time) {
		Launch(cameraFade, "fade", Hash("time", time), new Vector3(amount, 0, 0), new Vector3());
	}

	static void Launch (GameObject target, string type, Hashtable args, Vector3 from, Vector3 to) {
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.time = Convert.ToSingle(args["time"]);
		tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
	}

	void Update () {
		elapsed += Time.deltaTime;
		bool done = elapsed >= time - 0.0001f;
		float e = Ease(done ? 1f : elapsed / time);
		Vector3 value = from + (to - from) * e;
		if (type == "moveby") {
			transform.position += to * (e - eased);
		}
		else if (type == "move") {
			transform.position = value;
		}
		else if (type == "scale") {
			transform.localScale = value;
		}
		else if (type == "fade") {
			cameraFadeAlpha = value.x;
		}
		else {
			((GameObject)(args["onupdatetarget"] ?? gameObject)).SendMessage((string)args["onupdate"], value.x);
		}
		eased = e;
		if (done) {
			gameObject.components.Remove(this);
		}
	}

	float Ease (float p) {
		if (easeType == EaseType.easeInQuad) {
			return p * p;
		}
		if (easeType == EaseType.easeInOutElastic && p > 0 && p < 1) {
			double c = 2 * Math.PI / 4.5, s = Math.Sin((20 * p - 11.125) * c);
			return p < 0.5f ? (float)(-Math.Pow(2, 20 * p - 10) * s / 2) : (float)(Math.Pow(2, -20 * p + 10) * s / 2 + 1);
		}
		return p;
	}
}
