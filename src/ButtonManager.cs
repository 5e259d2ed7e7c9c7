/*
 * Drives the menu's Begin, Retry and Share buttons and the intro in which the start button splits
 * apart. Begin runs the OnBegin coroutine, which shakes the button, shows the two halves and a
 * brief explosion, then raises the game-start event. GameStart hides the halves and the menu
 * sprites, and GameOver shows Retry and Share. Retry reloads the "Rock" scene and sets the static
 * IsReTry flag, which lives through the reload so the next Update starts the game without the
 * intro. Share builds text from PlayerControl.Money and passes it to EasySDK.
 */
using UnityEngine;
using System.Collections;

public class ButtonManager : MonoBehaviour {

	public tk2dUIItem Retry;
	public tk2dUIItem Share;
	public tk2dUIItem Begin;
	public tk2dSprite LeftHalf;
	public tk2dSprite RightHalf;
	public tk2dSprite Boom;
	public tk2dSlicedSprite StartBG;
	public tk2dSlicedSprite RetryBG;
	public tk2dSlicedSprite ShareBG;
	public tk2dSprite RockShow;
	public tk2dSprite Title;

	/// <summary>
	/// Static, so the value lives through Application.LoadLevel; Update reads it and clears it.
	/// </summary>
	public static bool IsReTry = false;

	void OnEnable()
	{
		// OnDisable removes these handlers again, so an instance from an unloaded scene is not
		// called by the static events.
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;

		Begin.OnClick +=OnStart;
		Retry.OnClick += OnRetry;
		Share.OnClick += OnShare;
	}
	
	void OnDisable()
	{
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
		Begin.OnClick -= OnStart;
		Retry.OnClick -= OnRetry;
		Share.OnClick -= OnShare;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs once after a retry reload, then clears the flag so the start event is not raised
		// every frame.
		if(IsReTry) {
			GameEventManager.TriggerGameStart();
			IsReTry = false;
		}
	}

	void OnStart() {
		StartCoroutine("OnBegin");
		
	}

	void OnRetry() {
		RetryBG.SetSprite("再劈一次2");
		Application.LoadLevel("Rock");
		IsReTry = true;
	}

	void OnShare() {
		ShareBG.SetSprite("火速围观2");
		string itemInfo = null;
		string shoutInfo = null;

		//分享信息
		if(PlayerControl.Money < 0.5f)
		{
			shoutInfo = "今天半毛钱都没赚T_T";
		}
		else
		{
			shoutInfo = "今天赚了" + MoneyControl.Show + "钱！";
		}

		// The thresholds are checked in rising order, so only the first match counts; for example,
		// Money = 15 fails the checks for under 5 and under 12 and gets the message for under 20.
		if(PlayerControl.Money < 0.5f)
		{
			itemInfo = "emmmm，半天说不出一句话来！";
		}
		else if(PlayerControl.Money < 5)
		{
			itemInfo = "总觉得有一种蛋蛋的忧伤！";
		}
		else if(PlayerControl.Money < 12)
		{
			itemInfo = "还不如村口那个要饭的呢！";
		}
		else if(PlayerControl.Money < 20)
		{
			itemInfo = "能和二娃一起吃碗热腾腾的阳春面了！";
		}
		else if(PlayerControl.Money < 40)
		{
			itemInfo = "用不了多久，我就会升职加薪，当上总经理， 出任CEO，迎娶白富美，走上人生巅峰。 想想还有点小激动呢，嘿嘿~~";
		}
		else if(PlayerControl.Money >= 40)
		{
			itemInfo = "人如果没有梦想,那跟咸鱼有什么区别! 骚年,加入我们吧！";
		}
		EasySDK.CallShare(itemInfo,shoutInfo);
	
	}

	IEnumerator OnBegin()
	{

		Begin.GetComponent<Animation>().Play("Shake Animation");
		// This wait lets the shake animation play before the button is replaced by the split
		// halves.
		yield return new WaitForSeconds(0.9f);
			StartBG.gameObject.SetActive(false);
			Boom.gameObject.SetActive(true);
			LeftHalf.gameObject.SetActive(true);
			RightHalf.gameObject.SetActive(true);

			// The halves move 50 units apart over 0.4 s. The explosion is hidden after 0.2 s, and
			// the start event fires 0.5 s after the movement begins.
			iTween.MoveBy(LeftHalf.gameObject, iTween.Hash("amount", new Vector3(-50f, 0, 0), "time", 0.4f, "easetype", iTween.EaseType.linear));
			iTween.MoveBy(RightHalf.gameObject, iTween.Hash("amount", new Vector3(50f, 0, 0), "time", 0.4f, "easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(0.2f);
			Boom.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.3f);
		GameEventManager.TriggerGameStart();
	}

	void GameStart()
	{
		// Shifts each half by 130 units toward the other before hiding them.
		LeftHalf.transform.position += new Vector3(130f,0,0);
		RightHalf.transform.position += new Vector3(-130f,0,0);
		LeftHalf.gameObject.SetActive(false);
		RightHalf.gameObject.SetActive(false);

		StartBG.gameObject.SetActive(true);
		Begin.gameObject.SetActive(false);
		RockShow.gameObject.SetActive(false);
		Title.gameObject.SetActive(false);

	}

	void GameOver()
	{
			Retry.gameObject.SetActive(true);
			Share.gameObject.SetActive(true);
	}
}
