/*
 * Runs the money bar during play and the tally at the end of a game. Setting MoneyDeposit makes
 * Update start MoneyAdd once. MoneyAdd stretches the Gold bar and moves the Coin marker to
 * PlayerControl.Money/40 of the bar. On GameOver, Fade drains the bar while FillMoney counts Gain
 * up to RealMoney. Fade then slides the frame and text up, fades Div out and fades in a closing
 * line from ChangeWords. MoneyStyle writes the formatted amount into Show, which Gain and
 * ChangeWords both read.
 */
using UnityEngine;
using System.Collections;

public class MoneyControl : MonoBehaviour {
	public tk2dSprite Gold;
	public tk2dSprite Coin;
	public tk2dSprite Frame;
	public tk2dTextMesh Gain;
	public tk2dTextMesh Words;
	public tk2dTextMesh Div;

	/// <summary>
	/// Polled in Update and cleared as soon as MoneyAdd starts, so each set causes one bar update.
	/// </summary>
	public static bool MoneyDeposit;

	/// <summary>
	/// These hold the two whole-unit digits and the two decimal digits of the last AddMoney. They
	/// are written in MoneyAdd and not read in this file.
	/// </summary>
	public static string Dot1;
	public static string Dot2;
	public static string Dot0;
	/// <summary>
	/// Start and GameStart reset this to zero. Fade and FillMoney read it as the final amount to
	/// drain and count to.
	/// </summary>
	public static float RealMoney;

	/// <summary>
	/// The value currently shown while FillMoney counts up.
	/// </summary>
	float CountedMoney;

	public static string Show;

	private void OnEnable()
	{
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
	}

	private void OnDisable()
	{
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
	}

	// Use this for initialization
	void Start () {
		PlayerControl.Money = 0;
		PlayerControl.Count = 0;
		CountedMoney = 0;
		RealMoney = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(MoneyDeposit) {
			StartCoroutine ("MoneyAdd");
			MoneyDeposit = false;
		}
	}

	IEnumerator MoneyAdd() {
		// "00.00" pads to at least two whole digits, so 3.5 becomes "03.50": Dot0 "03", Dot1 "5",
		// Dot2 "0". Index 2 is the decimal separator. The fixed indexes hold only for amounts
		// below 100.
		string digits = PlayerControl.AddMoney.ToString ("00.00");
		Dot0 = digits.Substring (0, 2);
		Dot1 = digits.Substring (3, 1);
		Dot2 = digits.Substring (4, 1);
		yield return new WaitForSeconds (1f);
		// The x-scale is Money/40, so 40 fills the bar and 10 gives 0.25.
		iTween.ScaleTo (Gold.gameObject, iTween.Hash ("scale", new Vector3 (PlayerControl.Money / 40f, 1, 1), "time", 0.8f, "easetype", iTween.EaseType.linear));
		// The coin moves right from Gold's x by the same fraction of 478 units. For a Money of 10,
		// that is 0.25 × 478 = 119.5.
		iTween.MoveTo (Coin.gameObject, iTween.Hash ("time", 0.8f, "easetype", iTween.EaseType.linear, "position", new Vector3 (Gold.transform.position.x + PlayerControl.Money / 40f * 478f, Coin.transform.position.y, -0.1f)));
		yield return new WaitForSeconds (0.8f);
	}

	IEnumerator Fade() {
		// The drain takes RealMoney/10 seconds, with a floor of 2 s. For example, 15 gives 2 s and
		// 35 gives 3.5 s.
		float drainTime;
		if(RealMoney/10f<2f) {
			drainTime = 2f;
		}
		else {
			drainTime = RealMoney/10f;
		}
		yield return new WaitForSeconds (1f);
		Gain.gameObject.SetActive (true);
		// FillMoney runs beside the drain, so the number counts up while the bar empties.
		StartCoroutine ("FillMoney");
		iTween.ScaleTo (Gold.gameObject, iTween.Hash ("scale", new Vector3 (0, 1, 1), "time", drainTime, "easetype", iTween.EaseType.linear));
		iTween.MoveTo (Coin.gameObject, iTween.Hash ("time", drainTime, "easetype", iTween.EaseType.linear, "position", new Vector3 (Coin.transform.parent.position.x, Coin.transform.position.y, -0.1f)));
		yield return new WaitForSeconds (drainTime);
		iTween.MoveBy (Frame.gameObject, iTween.Hash ("amount", new Vector3 (0, 40, 1000), "easetype", iTween.EaseType.linear, "time", 0.75f));
		iTween.MoveBy (Gain.gameObject, iTween.Hash ("amount", new Vector3 (0, 40, 0), "easetype", iTween.EaseType.linear, "time", 0.75f));
		iTween.MoveBy (Div.gameObject, iTween.Hash ("amount", new Vector3 (0, 40, 0), "easetype", iTween.EaseType.linear, "time", 0.75f));
		// ValueTo tweens from 1 to 0 over 0.75 s and sends each value to OnUpdateTween1 on this
		// object, which sets Div's alpha.
		iTween.ValueTo(Div.gameObject, iTween.Hash(
			"from", 1f, 
			"to", 0f, 
			"time", 0.75f,
			"looptype", iTween.LoopType.none,
			"onupdate", "OnUpdateTween1",
			"onupdatetarget", gameObject));
		yield return new WaitForSeconds (0.75f);
		Words.gameObject.SetActive (true);
		// The text is set before the fade-in starts, so the tween only reveals the final line.
		ChangeWords ();
		iTween.ValueTo (Words.gameObject, iTween.Hash (
						"from", 0f, 
						"to", 1f, 
						"time", 0.5f, 
						"looptype", iTween.LoopType.none, 
						"onupdate", "OnUpdateTween", 
						"onupdatetarget", gameObject));
		yield return new WaitForSeconds (0.75f);
	}

	void OnUpdateTween(float value) {
		Words.color = new Color(Words.color.r, Words.color.g, Words.color.b, value);
	}

	void OnUpdateTween1(float value) {
		Div.color = new Color(Div.color.r, Div.color.g, Div.color.b, value);
	}

	/// <summary>
	/// Picks the closing line from PlayerControl.Money in the bands below 0.5, 5, 12, 20, 40, and
	/// 40 or more. It puts in Show as FillMoney last left it.
	/// </summary>
	void ChangeWords() {
		if(PlayerControl.Money<0.5f) {
			Words.text = "我今天半毛钱都没赚， emmmm，半天说不出一句话来！";
		}
		else if (PlayerControl.Money<5f) {
			Words.text = "我今天赚了"+Show+"钱， 总觉得有一种蛋蛋的忧伤！";
		}
		else if (PlayerControl.Money<12f) {
			Words.text = "我今天赚了"+Show+"钱， 还不如村口那个要饭的呢！";
		}
		else if (PlayerControl.Money<20f) {
			Words.text = "我今天赚了"+Show+"钱， 能和二娃一起吃碗热腾腾的阳春面了！";
		}
		else if (PlayerControl.Money<40f) {
			Words.text = "我今天赚了"+Show+"钱， 用不了多久，我就会升职加薪，当上总经理， 出任CEO，迎娶白富美，走上人生巅峰。 想想还有点小激动呢，嘿嘿~~";
		}
		else if (PlayerControl.Money>=40f) {
			Words.text = "我今天赚了"+Show+"钱， 人如果没有梦想,那跟咸鱼有什么区别! 骚年,加入我们吧！";
		}
	}

	IEnumerator FillMoney() {
		// Counts up 10.2 a second (0.17 a frame at 60 fps), a little faster than the drain's 10 at
		// most, so the count ends first at any frame rate. It stops once the counter passes
		// RealMoney, so the last shown value can be up to one step over.
		for (float i = 0f; i<=RealMoney; ) {
			string digits = CountedMoney.ToString ("00.00");
			// Parses the padded digits back into numbers for MoneyStyle. For example, 12.53 gives
			// 12, 5 and 3.
			float dot0 = float.Parse(digits.Substring (0, 2));
			float dot1 = float.Parse(digits.Substring (3, 1));
			float dot2 = float.Parse(digits.Substring (4, 1));
			MoneyStyle (dot0, dot1, dot2);
			Gain.text = Show;
			yield return new WaitForEndOfFrame();
			CountedMoney = CountedMoney + 10.2f * Time.deltaTime;
			i = i + 10.2f * Time.deltaTime;
		}
		// Snaps the count to exactly RealMoney, so the final text shows the true amount rather
		// than the overshoot.
		if(CountedMoney>RealMoney) {
			CountedMoney = RealMoney;
			string digits = CountedMoney.ToString ("00.00");
			float dot0 = float.Parse(digits.Substring (0, 2));
			float dot1 = float.Parse(digits.Substring (3, 1));
			float dot2 = float.Parse(digits.Substring (4, 1));
			MoneyStyle (dot0, dot1, dot2);
			Gain.text = Show;
		}
	}
	 
	/// <summary>
	/// Leaves out zero units. (0,5,0) gives 5毛, (3,0,2) gives 3块2分, and (12,5,3) gives 12块5毛3分;
	/// a zero total shows as 0毛.
	/// </summary>
	void MoneyStyle(float dot0, float dot1, float dot2) {
		if(dot0==0) {
			if(dot2==0) {
				Show = dot1 + "毛";
			}
			else if(dot1==0) {
				Show = dot2 + "分";
			}
			else {
				Show = dot1 + "毛" + dot2 + "分";
			}
		}
		else {
			if(dot1==0) {
				if(dot2==0) {
					Show = dot0 + "块";
				}
				else {
					Show = dot0 + "块" + dot2 + "分";
				}
			}
			else {
				if(dot2==0) {
					Show = dot0 + "块" + dot1 + "毛";
				}
				else {
					Show = dot0 + "块" + dot1 + "毛" + dot2 + "分";
				}
			}
		}
	}

	void GameStart() {
		PlayerControl.Money = 0;
		RealMoney = 0;
	}

	void GameOver() {
		// Fade runs the whole end sequence: drain, count, slide and text fades.
		StartCoroutine ("Fade");
	}
}
