/*
 * Plays the Rock and Demo scenes through Program's Start, Command and Screen, and checks
 * positions, texts, sprites, statics and the console output captured in a StringWriter. The Play
 * base resets the scripts' shared statics and loads Rock before each case, and Demo loads its own
 * scene over that. Helpers read shown objects by name and time a tap by stepping frames until Red
 * nears a target. Rock walks a round from Begin to the tally, Retry and Share. Rules sets statics
 * directly to probe the judging, the money cap, the money text and the remark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts' statics are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene through the start program and plays it with the start's commands.
/// </summary>
public abstract class Play {
	/// <summary>
	/// Each instance gets a new writer, so Count and Contains see only what this case printed.
	/// </summary>
	protected StringWriter output = new StringWriter();

	protected Play () {
		Console.SetOut(output);
		Engine.quit = false;
		// Reset because one Rules case runs at 30 frames a second and statics persist between
		// cases.
		Time.deltaTime = 1f / 60;
		// Flags a strike leaves for the next frame, which an earlier test may have cut off.
		MoveControl.IsBeated = PlayerControl.IsUp = PlayerControl.IsDown = PlayerControl.IsWin = PlayerControl.IsMiddle = false;
		GameManager.IsShake1 = GameManager.IsShake2 = ButtonManager.IsReTry = PlayerControl.Next = false;
		// Loading disables the previous scene's behaviours first, so nothing left from an earlier
		// case keeps running.
		Program.Start("Rock");
	}

	protected static void Run (params string[] commands) {
		foreach (string command in commands) {
			Program.Command(command);
		}
	}

	/// <summary>
	/// Find returns null for a hidden object, so the Null and NotNull assertions check what is
	/// shown.
	/// </summary>
	protected static GameObject Find (string name) {
		return GameObject.Find(name);
	}

	protected static float Y (string name) {
		return Find(name).transform.position.y;
	}

	protected static string Text (string name) {
		return Find(name).GetComponent<tk2dTextMesh>().text;
	}

	protected static string Sprite (string name) {
		return Find(name).GetComponent<tk2dBaseSprite>().spriteName;
	}

	protected static void Begin () {
		// The intro takes 1.6 s, 96 frames, before the round's objects are shown.
		Run("click Begin", "wait 1.6");
	}

	/// <summary>Taps once Red's centre is within 6 of the target, closer than one frame's step, or
	/// after 10 s.</summary>
	protected static void TapAt (Func<float> target) {
		// The target is re-read every frame because Black moves with Gray; 600 frames is the 10 s
		// cap.
		for (int i = 0; i < 600 && Math.Abs(Y("Red") - target()) > 6; i++) {
			Engine.Frame();
		}
		// The tap runs one more frame, so Red moves once more before the strike is judged.
		Run("tap");
	}

	protected static void TapAtBlack () {
		TapAt(() => Y("Black"));
	}

	/// <summary>A best hit that pays 1块, then a miss up, then the tally.</summary>
	protected static void HitThenMiss () {
		// 2.7 s covers the break and the next object's arrival, a tap at 30 lies above the bars
		// for a miss up, and 2.2 s lets game over show Retry.
		Begin();
		TapAtBlack();
		Run("wait 2.7");
		TapAt(() => 30);
		Run("wait 2.2");
	}

	protected int Count (string text) {
		// Counts only whole lines that equal the text.
		return output.ToString().Split('\n').Count(line => line == text);
	}
}

public class Rock : Play {
	static readonly string[] Names = { "岩石", "大石头", "砖头", "榴莲", "核桃", "杏核儿", "老板", "萝卜", "金刚石" };
	/// <summary>
	/// The ten rates sum to 1+1.3+1.8+2.5+3.5+5+7+10+13+20 = 65.1, the real total expected after
	/// ten breaks, while Money stops at 40.
	/// </summary>
	static readonly float[] Pays = { 1, 1.3f, 1.8f, 2.5f, 3.5f, 5, 7, 10, 13, 20 };

	[Fact]
	public void BeginSplitsTheRockAndStartsTheRound () {
		Run("click Begin");
		Assert.Contains("Begin plays Shake Animation", output.ToString());
		Run("wait 1");
		Assert.Null(Find("StartBG"));
		Assert.NotNull(Find("Boom"));
		Assert.True(Find("LeftHalf").transform.position.x < -30 && Find("RightHalf").transform.position.x > 30);
		Run("wait 0.6");
		foreach (string hidden in new[] { "Boom", "LeftHalf", "RightHalf", "Begin", "RockShow", "Title" }) {
			Assert.Null(Find(hidden));
		}
		foreach (string shown in new[] { "StartBG", "Player", "Bar", "Money" }) {
			Assert.NotNull(Find(shown));
		}
		Assert.Equal("石头", Text("RockName"));
		Run("wait 0.6");
		Assert.Equal(0, Y("RockName"), 1);
		Run("wait 1");
		Assert.Equal(400, Y("RockName"), 1);
	}

	[Fact]
	public void BarsRunAndBounceInsideTheirFrames () {
		Begin();
		float red = Y("Red");
		Run("wait 0");
		// "wait 0" runs exactly one frame, so Red moves 350/60 in it.
		Assert.Equal(350f / 60, Y("Red") - red, 3);
		// Jumps ahead to a later round's bars, whose slow speed and bounce range are checked over
		// the following 15 s.
		PlayerControl.Count = 6;
		PlayerControl.Next = true;
		List<float> black = new List<float>();
		for (int i = 0; i < 900; i++) {
			Engine.Frame();
			Assert.InRange(Y("Red"), -310, 110);
			black.Add(Y("Black") - Y("Gray"));
		}
		Assert.Equal(90, MoveControl.Speed2);
		Assert.InRange(black.Min(), -25, -20);
		Assert.InRange(black.Max(), 20, 25);
	}

	[Fact]
	public void OnlyAReadyStrikeIsJudged () {
		// A tap before Begin and a second tap after a judged strike must play nothing and count
		// nothing.
		Run("tap", "wait 1");
		Begin();
		Assert.DoesNotContain("sound", output.ToString());
		TapAtBlack();
		Assert.Equal(1f, MoveControl.Percentage);
		float red = Y("Red");
		Run("tap", "wait 1");
		Assert.Equal(red, Y("Red"));
		Assert.Equal(1, PlayerControl.Count);
	}

	[Fact]
	public void HitBreaksTheObjectAndEarns () {
		Begin();
		TapAtBlack();
		Assert.Equal(1f, PlayerControl.Money);
		Run("wait 0.6");
		Assert.Contains("Arm plays Beat Animation", output.ToString());
		Assert.Null(Find("Rock"));
		Assert.Equal("Level_1_3", Sprite("RockSmall"));
		Assert.Equal("Level_1_1", Sprite("RockPiece1"));
		Assert.Equal("+1块", Text("MoneyPlus"));
		Run("wait 1.8");
		// One earned out of 40 fills the gold bar to 1/40, and the coin moves 478/40 right of its
		// start at -239.
		Assert.Equal(1f / 40, Find("Gold").transform.localScale.x, 4);
		Assert.Equal(-239 + 478f / 40, Find("Coin").transform.position.x, 2);
		Assert.InRange(Find("MoneyPlus").GetComponent<tk2dTextMesh>().color.a, 0.3f, 0.7f);
		Assert.InRange(Y("MoneyPlus"), 80, 100);
	}

	[Fact]
	public void NextObjectComesWithTheNextRoundsBars () {
		Begin();
		TapAtBlack();
		Run("wait 2.7");
		Assert.Equal("岩石", Text("RockName"));
		Assert.Equal("Level_2", Sprite("Rock"));
		Assert.Equal("human_body", Sprite("Player1"));
		Assert.Null(Find("RockPiece1"));
		Assert.Equal(400, MoveControl.Speed1);
		Assert.Equal(-120, Y("Gray"));
		Assert.Equal(90, Find("Gray").GetComponent<tk2dSprite>().scale.y);
		Assert.InRange(Y("Red"), -272, -200);
	}

	[Fact]
	public void MissUpShowsTheStarThenGameOver () {
		Begin();
		TapAt(() => 30);
		Run("wait 0.55");
		Assert.NotNull(Find("Star"));
		Assert.Equal("human_nosuccess", Sprite("Player1"));
		Run("wait 1.4");
		Assert.Null(Find("Retry"));
		Run("wait 0.2");
		Assert.NotNull(Find("Retry"));
	}

	[Fact]
	public void MissDownDropsTheObjectThenGameOver () {
		Begin();
		TapAt(() => -200);
		Run("wait 0.7");
		Assert.Equal(-400, Y("Rock"), 1);
		Assert.Equal("human_kansi", Sprite("Player1"));
		Run("wait 1.5");
		Assert.NotNull(Find("Retry"));
	}

	[Fact]
	public void TenthBreakEndsTheGameAndEachLevelPaysItsRate () {
		Begin();
		for (int level = 1; level <= 10; level++) {
			TapAtBlack();
			Assert.Equal(Pays[level - 1], PlayerControl.AddMoney, 4);
			Run("wait 2.7");
			if (level < 10) {
				Assert.Equal(Names[level - 1], Text("RockName"));
			}
		}
		Assert.Equal(10, PlayerControl.Count);
		Assert.Null(Find("Player"));
		Assert.NotNull(Find("Retry"));
		Assert.Equal(40f, PlayerControl.Money);
		Assert.Equal(65.1f, MoneyControl.RealMoney, 3);
	}

	[Fact]
	public void GameOverCountsUpTheTotalAndShowsTheRemark () {
		HitThenMiss();
		foreach (string shown in new[] { "EndShow", "Retry", "Share", "Div" }) {
			Assert.NotNull(Find(shown));
		}
		Assert.Null(Find("Player"));
		Assert.Null(Find("Bar"));
		List<string> counted = new List<string>();
		// Records each new Gain text once, in order, over 4.5 s.
		for (int i = 0; i < 270; i++) {
			Engine.Frame();
			if (Find("Gain") != null && !counted.Contains(Text("Gain"))) {
				counted.Add(Text("Gain"));
			}
		}
		Assert.Equal(new[] { "0毛", "1毛7分", "3毛4分", "5毛1分", "6毛8分", "8毛5分", "1块" }, counted);
		Assert.Equal(0, Find("Gold").transform.localScale.x);
		Assert.Equal(0, Find("Div").GetComponent<tk2dTextMesh>().color.a);
		Assert.Equal(290, Y("Frame"), 1);
		Assert.Equal("我今天赚了1块钱， 总觉得有一种蛋蛋的忧伤！", Text("Words"));
		Assert.Equal(1, Find("Words").GetComponent<tk2dTextMesh>().color.a);
	}

	[Fact]
	public void RetryStartsANewRoundByItself () {
		HitThenMiss();
		tk2dBaseSprite retry = Find("RetryBG").GetComponent<tk2dBaseSprite>();
		Run("click Retry");
		Assert.Equal("再劈一次2", retry.spriteName);
		Run("wait 0.1");
		Assert.NotNull(Find("Player"));
		Assert.Null(Find("Begin"));
		Assert.Null(Find("Retry"));
		Assert.Equal("石头", Text("RockName"));
		Assert.Equal(0, PlayerControl.Count);
		Assert.Equal(0, PlayerControl.Money);
		Assert.Equal(0, MoneyControl.RealMoney);
	}

	[Fact]
	public void ShareHandsOnTheRemarkAndTheTotal () {
		HitThenMiss();
		Run("wait 5", "click Share");
		Assert.Equal("火速围观2", Sprite("ShareBG"));
		Assert.Equal(1, Count("share: 今天赚了1块钱！ 总觉得有一种蛋蛋的忧伤！"));
	}

	[Fact]
	public void BackKeyQuitsTheProgram () {
		// "back" quits in its first frame, so Main stops before reading "click Begin".
		Console.SetIn(new StringReader("back\nclick Begin\n"));
		Program.Main(new string[0]);
		Assert.True(Engine.quit);
		Assert.DoesNotContain("Shake Animation", output.ToString());
	}

	[Theory]
	[InlineData(-50, "CameraShake Animation1")]
	[InlineData(-20, "CameraShake Animation2")]
	public void HitShakesTheCamera (float target, string shake) {
		// Each target leads to its own camera shake, and Count shows it plays exactly once.
		Begin();
		TapAt(() => target);
		Run("wait 0.55");
		Assert.Null(Find("Line1"));
		Run("wait 0.1");
		Assert.NotNull(Find("Line1"));
		Assert.NotNull(Find("Line2"));
		Assert.Equal(1, Count("Camera plays " + shake));
		Run("wait 0.7");
		Assert.Null(Find("Line1"));
	}

	[Fact]
	public void EachStrikeSoundsOnce () {
		Begin();
		TapAt(() => 30);
		// The sound is not heard within 0.45 s of the tap, and is heard exactly once by 2.45 s.
		Run("wait 0.45");
		Assert.Equal(0, Count("sound: BeatSound"));
		Run("wait 2");
		Assert.Equal(1, Count("sound: BeatSound"));
	}
}

public class Demo : Play {
	/// <summary>
	/// The base constructor loads Rock first; this one then replaces it with Demo.
	/// </summary>
	public Demo () {
		Program.Start("Demo");
	}

	[Fact]
	public void ButtonsSpinTheObject () {
		Run("click SpinLeft", "wait 9");
		Assert.Contains("Spinner: Spinner (0, 0) turned 36°\n", Program.Screen());
		Run("click StopSpinning");
		float held = Find("Spinner").transform.eulerAngles.y;
		Run("wait 2");
		Assert.Equal(held, Find("Spinner").transform.eulerAngles.y);
		Run("click SpinRight", "wait 9");
		// SpinRight turns the spinner the other way by the same 36° over the same 9 s.
		Assert.Equal(held - 36, Find("Spinner").transform.eulerAngles.y, 2);
	}

	[Fact]
	public void ReloadRebuildsTheScene () {
		Run("click SpinLeft", "wait 1", "click Reload", "wait 1");
		Assert.Contains("Spinner: Spinner (0, 0)\n", Program.Screen());
		// Reload rebuilt index 1, Demo's index from registration order.
		Assert.Equal(1, Application.loadedLevel);
	}
}

public class Rules : Play {
	[Theory]
	[InlineData(-50, "middle")]
	[InlineData(-25, "win")]
	[InlineData(-75, "win")]
	[InlineData(30, "up")]
	[InlineData(-200, "down")]
	public void ResultJudgesWhereRedStops (float target, string outcome) {
		Begin();
		// Zeroed so the value reflects only this tap's judging.
		MoveControl.Percentage = 0;
		TapAt(() => target);
		Assert.Equal(outcome == "middle", PlayerControl.IsMiddle);
		Assert.Equal(outcome == "win", PlayerControl.IsWin);
		Assert.Equal(outcome == "up", PlayerControl.IsUp);
		Assert.Equal(outcome == "down", PlayerControl.IsDown);
		if (outcome == "middle") {
			Assert.Equal(1f, MoveControl.Percentage);
		}
		else if (outcome == "win") {
			Assert.InRange(MoveControl.Percentage, 0.4f, 0.9f);
		}
	}

	[Fact]
	public void MoneyIsCappedAt40ButTheRealSumIsNot () {
		Begin();
		// The tenth break pays 20, so the real sum reaches 39.5 + 20 = 59.5 while Money stays at
		// 40.
		PlayerControl.Money = MoneyControl.RealMoney = 39.5f;
		PlayerControl.Count = 9;
		TapAtBlack();
		Assert.Equal(40f, PlayerControl.Money);
		Assert.Equal(59.5f, MoneyControl.RealMoney, 4);
	}

	[Theory]
	[InlineData("00", "5", "0", "+5毛")]
	[InlineData("00", "4", "5", "+4毛5分")]
	[InlineData("03", "0", "0", "+3块")]
	[InlineData("03", "0", "2", "+3块2分")]
	[InlineData("12", "5", "0", "+12块5毛")]
	[InlineData("12", "5", "3", "+12块5毛3分")]
	public void MoneyPlusLeavesOutZeroParts (string yuan, string jiao, string fen, string shown) {
		MoneyControl.Dot0 = yuan;
		MoneyControl.Dot1 = jiao;
		MoneyControl.Dot2 = fen;
		// Engine.objects is searched directly because Player starts hidden, and GameObject.Find
		// would skip it; SendMessage reaches the private MoneyStyle.
		GameObject player = Engine.objects.Find(o => o.name == "Player");
		player.SendMessage("MoneyStyle");
		Assert.Equal(shown, player.GetComponent<PlayerControl>().MoneyPlus.text);
	}

	[Theory]
	[InlineData(0.49f, 0.49f, "4毛9分", "emmmm，半天说不出一句话来！")]
	[InlineData(0.5f, 0.5f, "5毛", "总觉得有一种蛋蛋的忧伤！")]
	[InlineData(5f, 5f, "5块", "还不如村口那个要饭的呢！")]
	[InlineData(12.05f, 12.05f, "12块5分", "能和二娃一起吃碗热腾腾的阳春面了！")]
	[InlineData(20.34f, 20.34f, "20块3毛4分", "用不了多久，我就会升职加薪，当上总经理， 出任CEO，迎娶白富美，走上人生巅峰。 想想还有点小激动呢，嘿嘿~~")]
	[InlineData(40f, 59.5f, "59块5毛", "人如果没有梦想,那跟咸鱼有什么区别! 骚年,加入我们吧！")]
	[InlineData(20.34f, 20.34f, "20块3毛4分", "用不了多久，我就会升职加薪，当上总经理， 出任CEO，迎娶白富美，走上人生巅峰。 想想还有点小激动呢，嘿嘿~~", 30)]
	public void TallyAndShareSpellTheTotalAndPickTheRemark (float money, float realMoney, string total, string remark, int framesASecond = 60) {
		Begin();
		// Set after Begin, so the intro runs at 60 frames a second and "wait 9" then runs 270
		// frames at 30.
		Time.deltaTime = 1f / framesASecond;
		PlayerControl.Money = money;
		MoneyControl.RealMoney = realMoney;
		GameEventManager.TriggerGameOver();
		Run("wait 9", "click Share");
		Assert.Equal(total, Text("Gain"));
		// Below 0.5 the Words and the share text use a different opening instead of the spelled
		// total.
		Assert.Equal(money < 0.5f ? "我今天半毛钱都没赚， " + remark : "我今天赚了" + total + "钱， " + remark, Text("Words"));
		Assert.Equal(1, Count("share: " + (money < 0.5f ? "今天半毛钱都没赚T_T" : "今天赚了" + total + "钱！") + " " + remark));
	}
}
