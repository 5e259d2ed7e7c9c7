/*
 * Shows and hides the play objects on the game start and game over events, fades the camera in
 * from black, and plays one of two camera-shake effects with flickering lines. Another script
 * raises IsShake1 or IsShake2. Update sees the flag, starts the matching coroutine and clears the
 * flag. Escape calls EasySDK.CallExit.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Player, Bar and Money are turned on in GameStart. GameOver turns off only Player and Bar,
	/// and turns EndShow on.
	/// </summary>
	public Transform Player;	
	public Transform Bar;
	public Transform Money;
	public tk2dSprite EndShow;
	public tk2dCamera TKCamera;
	public tk2dSprite Line1;
	public tk2dSprite Line2;

	/// <summary>
	/// MoveControl.Result sets these flags. They are static so that it needs no reference to this
	/// component.
	/// </summary>
	public static bool IsShake1;
	public static bool IsShake2;

	// Use this for initialization
	private void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
		// manager from still getting events.
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
	}

	private void OnDisable()
	{
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
	}

	void Start () {
		// Adds the black overlay that GameStart's CameraFadeFrom later fades away.
		iTween.CameraFadeAdd (iTween.CameraTexture (new Color(0, 0, 0)));
	}
	
	// Update is called once per frame
	void Update () {
		if(IsShake1) {
			StartCoroutine ("Shake1");
			// Clearing the flag right after starting the coroutine gives one shake for each time
			// the flag is set, not one per frame.
			IsShake1 = false;
		}

		if(IsShake2) {
			StartCoroutine ("Shake2");
			IsShake2 = false;
		}

		if(Input.GetKeyDown(KeyCode.Escape))  
        {  
			EasySDK.CallExit();  
        }  
	}

	/// <summary>
	/// After 0.6 s, flickers both lines ten times at 0.05 s steps, about half a second. Steps 0, 3,
	/// 6 and 9 get a tall y-scale of 0.3 to 2, and the rest get 0.1 to 0.3.
	/// </summary>
	IEnumerator Shake1() {
		yield return new WaitForSeconds (0.6f);
		Line1.gameObject.SetActive (true);
		Line2.gameObject.SetActive (true);
		TKCamera.GetComponent<Animation>().Play ("CameraShake Animation1");
		for(int i=0; i<10; i++) {
			float t;
			if(i%3==0) {
				t = Random.Range(0.3f, 2f);
			}
			else {
				t = Random.Range (0.1f, 0.3f);
			}
			Line1.transform.localScale = new Vector3(1, t, 1);
			Line2.transform.localScale = new Vector3 (1, t, 1);
			yield return new WaitForSeconds(0.05f);
		}
		Line1.gameObject.SetActive(false);
		Line2.gameObject.SetActive (false);
	}

	/// <summary>
	/// A faster, smaller shake: twenty steps at 0.025 s, each with a y-scale of 0.1 to 0.3.
	/// </summary>
	IEnumerator Shake2() {
		yield return new WaitForSeconds (0.6f);
		Line1.gameObject.SetActive (true);
		Line2.gameObject.SetActive (true);
		TKCamera.GetComponent<Animation>().Play ("CameraShake Animation2");
		for(int i=0; i<20; i++) {
			float t;
			t = Random.Range (0.1f, 0.3f);
			Line1.transform.localScale = new Vector3(1, t, 1);
			Line2.transform.localScale = new Vector3 (1, t, 1);
			yield return new WaitForSeconds(0.025f);
		}
		Line1.gameObject.SetActive(false);
		Line2.gameObject.SetActive (false);
	}

	void GameStart() {
		iTween.CameraFadeFrom (0.3f, 0.3f);
		Player.gameObject.SetActive (true);
		Bar.gameObject.SetActive (true);
		Money.gameObject.SetActive(true);
	}

	void GameOver() {
		Player.gameObject.SetActive (false);	
		Bar.gameObject.SetActive (false);
		EndShow.gameObject.SetActive (true);
	}
}
