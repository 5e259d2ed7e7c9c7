/*
 * Runs one round of a rock-smashing beat game. Each frame, Update watches the shared
 * MoveControl.IsBeated flag and, once per beat, starts the arm swing plus a break or fall
 * animation chosen by the outcome flags. On a hit, Count goes up, Income adds a payout scaled by
 * level to the shared money totals, and after the animations Initialize either sets up the next
 * rock or the game ends once ten rocks are broken. A miss leads to a delayed game over. Coroutines
 * are started by name, so method names must match the strings, and rock sprites, names, positions
 * and payouts are all chosen from Count.
 */
using UnityEngine;

using System.Collections;

public class PlayerControl : MonoBehaviour {
    /// <summary>
    /// Scene sprites set in the Inspector. Player1 and Player2 are moved by relative offsets during
    /// a beat, and Initialize puts them back at absolute positions.
    /// </summary>
    public tk2dSprite Player1,Player2,Arm,Eye,Good,Rock,RockSmall,RockPiece1,RockPiece2,Star;
    public tk2dTextMesh MoneyPlus,RockName;
    public AudioClip BeatSound;
    /// <summary>
    /// Shared outcome flags. This class only ever sets IsUp, IsDown, IsWin and IsMiddle to false,
    /// so other code must raise them before MoveControl.IsBeated fires. IsBeatReady is set true at
    /// start and after each successful round, never in the miss branches.
    /// </summary>
    public static bool IsBeatReady,IsUp,IsDown,IsWin,IsMiddle;
    /// <summary>
    /// Number of rocks broken so far, starting at 0. It picks the sprites, name, position and
    /// payout multiplier for each level.
    /// </summary>
    public static int Count;
    public static bool Next;
    /// <summary>
    /// Money is a running total clamped to 40 in Income, and AddMoney holds the last payout.
    /// </summary>
    public static float Money,AddMoney;

    void Start () {
        IsBeatReady = true;
        // Label for the first rock; later names come from ChangeRock2.
        RockName.text = "石头";
        StartCoroutine ("NameAppear");
    }

    void Update () {
        // This block runs once per beat because IsBeated is cleared at its end; without that, the
        // coroutines would restart every frame.
        if (MoveControl.IsBeated) {
            StartCoroutine ("Beat");
            // IsUp starts no rock animation here; it is handled only inside Beat.
            if (IsWin || IsMiddle ) 
            {
                StartCoroutine ("RockBreak");
                // Incremented before Income and before RockBreak's delayed ChangeRock1, so both
                // see the level just cleared. For example, the first hit makes Count 1 and pays at
                // multiplier 1.
                Count++;
                Income();
            }
            else if (IsDown)
            {
                StartCoroutine ("RockFall");
            }
            MoveControl.IsBeated = false;
         }


    }

    /// <summary>
    /// Plays the swing, then after 0.5 s plays the sound and branches on the flags. IsMiddle is
    /// tested before IsWin, so when both are set the middle branch runs and clears both.
    /// </summary>
    IEnumerator Beat()
    {
        Arm.GetComponent<Animation> ().Play ("Beat Animation");
        yield return new WaitForSeconds (0.5f);
        EffectMusicController.Instance.Play (BeatSound);
        // The arm stays hidden until Initialize shows it again for the next round.
        Arm.gameObject.SetActive (false);

        if (IsMiddle)
        {
            StartCoroutine("MoneyFade");
            Player1.GetComponent<tk2dSpriteAnimator>().Play("Good");
            Good.gameObject.SetActive(true);
            Eye.gameObject.SetActive(false);
            // These offsets are relative, and Initialize later writes absolute positions, so they
            // do not pile up across rounds.
            Player2.transform.position += new Vector3(0,12f,0);
            Player2.SetSprite("sleep_beginKan");
            yield return new WaitForSeconds(0.1f);
            Player2.SetSprite("sleep_success");
            IsMiddle = false;
            IsWin = false;
            yield return new WaitForSeconds(2f);
            // Count was already incremented in Update, so the hit that makes it 10 ends the game
            // instead of resetting. That tenth hit calls TriggerGameOver about 2.6 s after the
            // beat (0.5 + 0.1 + 2).
            if (Count <= 9)
                Initialize();
            else
                GameEventManager.TriggerGameOver();
            IsBeatReady = true;
        }
        else if (IsWin)
        {
            StartCoroutine("MoneyFade");
            Player1.transform.position += new Vector3(25f,-20f,0);
            Player2.transform.position += new Vector3(0,12f,0);
            Player1.SetSprite("human_success");
            Eye.gameObject.SetActive(false);
            Player2.SetSprite("sleep_beginKan");
            yield return new WaitForSeconds(0.1f);
            Player2.SetSprite("sleep_success");
            IsWin = false;
            yield return new WaitForSeconds(2f);
            if (Count <= 9)
                Initialize();
            else
                GameEventManager.TriggerGameOver();
            IsBeatReady = true;
        }
        else if (IsDown)
        {
            // A miss never resets the scene or IsBeatReady; Over ends the game 1.5 s later.
            Player1.transform.position += new Vector3(20f,-10f,0);
            Player2.transform.position += new Vector3(0,25f,0);
            Player1.SetSprite("human_kansi");
            Player2.SetSprite("sleep_beginKan");
            yield return new WaitForSeconds(0.1f);
            Player2.SetSprite("sleep_duan");
            Eye.gameObject.SetActive(false);
            IsDown = false;
            StartCoroutine("Over");
        }
        else if (IsUp)
        {
            Player1.transform.position += new Vector3(20f,-25f,0);
            Player1.SetSprite("human_nosuccess");
            Eye.gameObject.SetActive(false);
            Player2.SetSprite("sleep_beginKan");
            // The star shows for 0.1 s, while the eye is hidden and then shown again.
            Star.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            Star.gameObject.SetActive(false);
            Player2.SetSprite("sleep_nosuccess");
            Eye.gameObject.SetActive(true);
            IsUp = false;
            StartCoroutine("Over");
        }

    }

    /// <summary>
    /// Waits 0.5 s to line up with the swing, then swaps the whole rock for a small core and two
    /// pieces. The pieces move out and up for 0.05 s, then out and down, ending 40 units to each
    /// side and 25 below where they started.
    /// </summary>
    IEnumerator RockBreak()
    {   yield return new WaitForSeconds (0.5f);
        Rock.gameObject.SetActive(false);
        RockSmall.gameObject.SetActive(true);
        RockPiece1.gameObject.SetActive(true);
        RockPiece2.gameObject.SetActive(true);
        // Must come after the SetActive calls above, because for some levels it hides RockSmall
        // again.
        ChangeRock1();
        iTween.MoveBy(RockSmall.gameObject,new Vector3(0,-25f,0),0.25f);
        iTween.MoveBy(RockPiece1.gameObject,new Vector3(-20f,15f,0),0.05f);
        iTween.MoveBy(RockPiece2.gameObject,new Vector3(20f,15f,0),0.05f);
        yield return new WaitForSeconds (0.05f);
        iTween.MoveBy(RockPiece1.gameObject,new Vector3(-20f,-40f,0),0.2f);
        iTween.MoveBy(RockPiece2.gameObject,new Vector3(20f,-40f,0),0.2f);
        yield return new WaitForSeconds (0.2f);

    }

    /// <summary>
    /// The rock hops up and right for 0.05 s, then drops 300 units with an ease-in over 0.1 s.
    /// </summary>
    IEnumerator RockFall()
    {   yield return new WaitForSeconds(0.5f);
        iTween.MoveBy(Rock.gameObject,new Vector3(30f,50f,0),0.05f);
        yield return new WaitForSeconds (0.05f);
        iTween.MoveBy(Rock.gameObject,iTween.Hash("amount",new Vector3(30f,-300f,0),"easetype",iTween.EaseType.easeInQuad,"time",0.1f));
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Resets the scene for the next rock. It puts both figures at absolute positions with default
    /// sprites, shows the whole rock, hides the pieces, then applies the next rock's look through
    /// ChangeRock2 and replays the name animation. Next is set true for other code to read.
    /// </summary>
    void Initialize()
    {
        Good.gameObject.SetActive(false);
        Player1.transform.position = new Vector3(-85,-75,0f);
        Player2.transform.position = new Vector3(-70,-240,-0.1f);
        Player1.GetComponent<tk2dSpriteAnimator>().Stop();
        Player1.SetSprite("human_body");
        Player2.SetSprite("sleep_nosuccess");
        Arm.gameObject.SetActive(true);
        Eye.gameObject.SetActive(true);
        Rock.gameObject.SetActive(true);
        ChangeRock2();
        RockPiece1.gameObject.SetActive(false);
        RockPiece2.gameObject.SetActive(false);
        RockSmall.gameObject.SetActive(false);
        Next = true;
        StartCoroutine("NameAppear");
    }

    /// <summary>
    /// Chooses the broken-piece sprites for the rock just broken, using the already incremented
    /// Count. For example, Count 3 uses Level_3_1, Level_3_2 and Level_3_3. For Count 7, 8 and 10
    /// RockSmall is hidden, and any Count outside 1 to 10 changes nothing.
    /// </summary>
    void ChangeRock1()
    {
         
        if (Count == 1)
        {
            RockSmall.SetSprite("Level_1_3");
            RockPiece1.SetSprite("Level_1_1");
            RockPiece2.SetSprite("Level_1_2");
        }
        else if (Count == 2)
        {
            RockSmall.SetSprite("Level_2_3");
            RockPiece1.SetSprite("Level_2_1");
            RockPiece2.SetSprite("Level_2_2");
        }
        else if (Count == 3)
        {
            RockSmall.SetSprite("Level_3_3");
            RockPiece1.SetSprite("Level_3_1");
            RockPiece2.SetSprite("Level_3_2");
        }
        else if (Count == 4)
        {
            RockSmall.SetSprite("Level_4_3");
            RockPiece1.SetSprite("Level_4_1");
            RockPiece2.SetSprite("Level_4_2");
        }
        else if (Count == 5)
        {
            RockSmall.SetSprite("Level_5_3");
            RockPiece1.SetSprite("Level_5_1");
            RockPiece2.SetSprite("Level_5_2");
        }
        else if (Count == 6)
        {
            RockSmall.SetSprite("Level_6_3");
            RockPiece1.SetSprite("Level_6_1");
            RockPiece2.SetSprite("Level_6_2");
        }
        else if (Count == 7)
        {
            RockSmall.gameObject.SetActive(false);
            RockPiece1.SetSprite("Level_7_1");
            RockPiece2.SetSprite("Level_7_2");
        }
        else if (Count == 8)
        {
            RockSmall.gameObject.SetActive(false);
            RockPiece1.SetSprite("Level_8_1");
            RockPiece2.SetSprite("Level_8_2");
        }
        else if (Count == 9)
        {
            RockSmall.SetSprite("Level_9_3");
            RockPiece1.SetSprite("Level_9_1");
            RockPiece2.SetSprite("Level_9_2");
        }
        else if (Count == 10)
        {
            RockSmall.gameObject.SetActive(false);
            RockPiece1.SetSprite("Level_10_1");
            RockPiece2.SetSprite("Level_10_2");
        }
    }

    /// <summary>
    /// Sets up the next rock from Count, so after the n-th break it shows sprite Level_(n+1), its
    /// name and the rock and piece positions. For Count 6, 7 and 9 RockSmall is not placed; these
    /// match the following breaks (7, 8, 10), where ChangeRock1 hides it. Count 0 or above 9 leaves
    /// the rock as it was.
    /// </summary>
    void ChangeRock2()
    {
      
        if (Count == 1)
        {
            Rock.SetSprite("Level_2");
            RockName.text = "岩石";
            Rock.transform.position = new Vector3(-85,-145f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-165f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-145f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-145f,-0.2f);
        }
        else if (Count == 2)
        {
            Rock.SetSprite("Level_3");
            RockName.text = "大石头";
            Rock.transform.position = new Vector3(-85,-140f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-165f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-140f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-140f,-0.2f);
        }
        else if (Count == 3)
        {
            Rock.SetSprite("Level_4");
            RockName.text = "砖头";
            Rock.transform.position = new Vector3(-85,-125f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-165f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-125f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-125f,-0.2f);
        }
        else if (Count == 4)
        {
            Rock.SetSprite("Level_5");
            RockName.text = "榴莲";
            Rock.transform.position = new Vector3(-85,-155f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-165f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-155f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-155f,-0.2f);
        }
        else if (Count == 5)
        {
            Rock.SetSprite("Level_6");
            RockName.text = "核桃";
            Rock.transform.position = new Vector3(-85,-160f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-155f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-155f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-155f,-0.2f);
        }
        else if (Count == 6)
        {
            Rock.SetSprite("Level_7");
            RockName.text = "杏核儿";
            Rock.transform.position = new Vector3(-85,-173f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-165f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-165f,-0.2f);
        }
        else if (Count == 7)
        {
            Rock.SetSprite("Level_8");
            RockName.text = "老板";
            Rock.transform.position = new Vector3(-85,-115f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-125f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-125f,-0.2f);
        }
        else if (Count == 8)
        {
            Rock.SetSprite("Level_9");
            RockName.text = "萝卜";
            Rock.transform.position = new Vector3(-85,-155f,-0.2f);
            RockSmall.transform.position = new Vector3(-85f,-165f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-165f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-165f,-0.2f);
        }
        else if (Count == 9)
        {
            Rock.SetSprite("Level_10");
            RockName.text = "金刚石";
            Rock.transform.position = new Vector3(-85,-135f,-0.2f);
            RockPiece1.transform.position = new Vector3(-110f,-145f,-0.2f);
            RockPiece2.transform.position = new Vector3(-60f,-145f,-0.2f);
        }
    
    }

    /// <summary>
    /// Pays for the rock just broken. AddMoney is MoveControl.Percentage times a level multiplier
    /// rising from 1 to 20, rounded to two decimals by formatting and parsing back. For example,
    /// Percentage 0.456 at Count 3 gives 0.8208, formatted as "00.82" and parsed back as 0.82.
    /// </summary>
    void Income()
    {
        if (Count == 1)
        {
            AddMoney = MoveControl.Percentage * 1f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;
        }
        else if (Count == 2)
        {
            AddMoney = MoveControl.Percentage * 1.3f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 3)
        {
            AddMoney = MoveControl.Percentage * 1.8f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 4)
        {
            AddMoney = MoveControl.Percentage * 2.5f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 5)
        {
            AddMoney = MoveControl.Percentage * 3.5f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 6)
        {
            AddMoney = MoveControl.Percentage * 5f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 7)
        {
            AddMoney = MoveControl.Percentage * 7f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 8)
        {
            AddMoney = MoveControl.Percentage * 10f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 9)
        {
            AddMoney = MoveControl.Percentage * 13f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        else if (Count == 10)
        {
            AddMoney = MoveControl.Percentage * 20f;
            AddMoney = float.Parse(AddMoney.ToString("00.00"));
            Money += AddMoney;
            MoneyControl.RealMoney += AddMoney;

        }
        Debug.Log("AddMoney = " + AddMoney);
        Debug.Log(MoneyControl.RealMoney);
        // Only Money is clamped at 40; MoneyControl.RealMoney keeps the full sum. A Count outside
        // 1 to 10 adds nothing, but the deposit flag below is still raised.
        if (Money >= 40)
        {
            Money = 40;
        }
        // Raised for MoneyControl to act on; this class never clears it.
        MoneyControl.MoneyDeposit = true;
    }

    /// <summary>
    /// Shared ending for both miss branches of Beat.
    /// </summary>
    IEnumerator Over()
    {
        yield return new WaitForSeconds(1.5f);
        GameEventManager.TriggerGameOver();
    }

    /// <summary>
    /// Drops the name label 400 units with an elastic ease, holds it for about 0.5 s, then lifts it
    /// back by the same amount, so its resting position is unchanged.
    /// </summary>
    IEnumerator NameAppear()
    {   iTween.MoveBy(RockName.gameObject,iTween.Hash("amount",new Vector3(0,-400f,0),"time",0.5f,"easetype",iTween.EaseType.easeInOutElastic));
        yield return new WaitForSeconds(1f);
        iTween.MoveBy(RockName.gameObject,iTween.Hash("amount",new Vector3(0,400f,0),"time",0.5f,"easetype",iTween.EaseType.easeInOutElastic));


    }
    /// <summary>
    /// Shows the payout label, waits 1.5 s, then fades its alpha from 1 to 0 while lifting it 80
    /// units over 0.8 s. Alpha is then restored and the label moved back down 80 before it is
    /// hidden, so the next call starts opaque at the same spot.
    /// </summary>
    IEnumerator MoneyFade()
    {
        MoneyPlus.gameObject.SetActive(true);
        MoneyStyle();
        yield return new WaitForSeconds(1.5f);
        // onupdate names OnUpdateTween as a string and onupdatetarget sends it to this object, so
        // that method's name must stay in step with this string.
        iTween.ValueTo(MoneyPlus.gameObject,iTween.Hash("from",1f,"to",0f,"time",0.8f,"looptype",iTween.LoopType.none,"onupdate","OnUpdateTween","onupdatetarget",gameObject));
        iTween.MoveBy(MoneyPlus.gameObject,new Vector3(0,80f,0),0.8f);
        yield return new WaitForSeconds(0.8f);
        iTween.ValueTo(MoneyPlus.gameObject,iTween.Hash("from",0f,"to",1f,"time",0.02f,"looptype",iTween.LoopType.none,"onupdate","OnUpdateTween","onupdatetarget",gameObject));
        MoneyPlus.transform.position += new Vector3(0,-80f,0);
        yield return new WaitForSeconds(0.02f);
        MoneyPlus.gameObject.SetActive(false);
    }
    /// <summary>
    /// Receives each tweened value from iTween and applies it as the label's alpha, keeping its
    /// red, green and blue.
    /// </summary>
    void OnUpdateTween(float value) 
    {
        MoneyPlus.color = new Color(MoneyPlus.color.r,MoneyPlus.color.g,MoneyPlus.color.b,value);
    }

    /// <summary>
    /// Builds the label from the three digit strings with units 块, 毛 and 分, leaving out parts that
    /// are zero, except for 毛 when 块 is zero. float.Parse throws if a string is not
    /// numeric.
    /// </summary>
    void MoneyStyle()
    {
        // Parsing to float drops leading zeros when the value is joined into text, so "05" prints
        // as 5.
        float dot0 = float.Parse(MoneyControl.Dot0);
        float dot1 = float.Parse(MoneyControl.Dot1);
        float dot2 = float.Parse(MoneyControl.Dot2);
        // For example, Dot0 "0", Dot1 "0", Dot2 "5" gives "+0毛5分", and Dot0 "2", Dot1 "0", Dot2
        // "0" gives "+2块".
        if (dot0 == 0)
        {
            if (dot2 == 0)
            {
                MoneyPlus.text = "+" + dot1 + "毛";
            }
            else
            {
                MoneyPlus.text = "+"  + dot1 + "毛" + dot2 + "分";
            }

        }
        else if (dot1 == 0)
        {
            if (dot2 == 0)
            {
                MoneyPlus.text = "+" + dot0 + "块";
            }
            else
            {
                MoneyPlus.text = "+" + dot0 + "块" + dot2 + "分";
            }
        }
        else if(dot2 == 0)
        {
            MoneyPlus.text = "+" + dot0 + "块" + dot1 + "毛";
        }
        else
        {
            MoneyPlus.text = "+" + dot0 + "块" + dot1 + "毛" + dot2 + "分";
        }
    }
}
