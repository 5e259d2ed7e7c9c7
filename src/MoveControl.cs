/*
 * Runs the timing bar. Red bounces inside White, Gray bounces inside White, and Black bounces
 * inside Gray, each at its own static speed. A click while PlayerControl.IsBeatReady stops all
 * three. Result then grades where Red stopped and sets flags in PlayerControl and GameManager.
 * When PlayerControl.Next is raised, BarChange loads the layout for PlayerControl.Count. Heights
 * are read from renderer bounds each frame, so rescaled sprites are caught on the next frame.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour {
	public tk2dSprite White;
	public tk2dSprite Gray;
	public tk2dSprite Black;
	public tk2dSprite Red;

	/// <summary>
	/// Speeds in units per second for Red, Gray and Black. They are static, and a click sets all
	/// three to zero to freeze the bar.
	/// </summary>
	public static float Speed1;
	public static float Speed2;
	public static float Speed3;

	public static bool IsBeated;
	/// <summary>
	/// The grade from Result: 1.0 for a Black hit, and between 0.4 and 0.9 in the win branch,
	/// higher the nearer Red is to Black.
	/// </summary>
	public static float Percentage;
	float WhiteHeight;
	float GrayHeight;
	float BlackHeight;
	float RedHeight;

	/// <summary>
	/// True means the bar is moving up. ChangeDirection flips these flags at the edges.
	/// </summary>
	bool IsRedUp;
	bool IsGrayUp;
	bool IsBlackUp;

	// Use this for initialization
	void Start () {
		IsRedUp = true;
		IsGrayUp = true;
		IsBlackUp = true;
		Speed1 = 350;
		Speed2 = 0;
		Speed3 = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Heights are re-read every frame because BarChange changes Black's and Gray's scale.
		WhiteHeight = White.renderer.bounds.size.y;
		GrayHeight = Gray.renderer.bounds.size.y;
		BlackHeight = Black.renderer.bounds.size.y;
		RedHeight = Red.renderer.bounds.size.y;

		// Directions are updated before the moves, so a bar that reached an edge last frame turns
		// back this frame. It can pass the edge by up to one frame's step.
		ChangeDirection ();

		if (PlayerControl.Next) {
			BarChange ();
			PlayerControl.Next = false;
				}

		// Clearing IsBeatReady limits grading to one click for each ready signal.
		if(PlayerControl.IsBeatReady && Input.GetMouseButtonDown(0)) {
			Speed1 = 0;
			Speed2 = 0;
			Speed3 = 0;
			Result ();
			IsBeated = true;	
			PlayerControl.IsBeatReady = false;
		}

		if (IsRedUp) {
			Red.transform.Translate (Vector3.up * Speed1 * Time.deltaTime);
		}
		else {
			Red.transform.Translate (Vector3.down * Speed1 * Time.deltaTime);
		}

		if (IsGrayUp) {
			Gray.transform.Translate (Vector3.up * Speed2 * Time.deltaTime);
		}
		else {
			Gray.transform.Translate (Vector3.down * Speed2 * Time.deltaTime);
		}

		if (IsBlackUp) {
			Black.transform.Translate (Vector3.up * Speed3 * Time.deltaTime, Space.Self);
		}
		else {
			Black.transform.Translate (Vector3.down * Speed3 * Time.deltaTime, Space.Self);
		}
	}

	/// <summary>
	/// Compares edges as centre ± half height. Red and Gray are bounded by White, and Black by
	/// Gray. Since Gray moves in later rounds, Black's limits move with it.
	/// </summary>
	void ChangeDirection() {
		if (Red.transform.position.y + 0.5 * RedHeight >= White.transform.position.y + 0.5 * WhiteHeight) {
			IsRedUp = false;
				}
		if (Red.transform.position.y - 0.5 * RedHeight <= White.transform.position.y - 0.5 * WhiteHeight) {
			IsRedUp = true;
				}

		if (Gray.transform.position.y + 0.5 * GrayHeight >= White.transform.position.y + 0.5 * WhiteHeight) {
			IsGrayUp = false;
				}
		if (Gray.transform.position.y - 0.5 * GrayHeight <= White.transform.position.y - 0.5 * WhiteHeight) {
			IsGrayUp = true;
				}

		if (Black.transform.position.y + 0.5 * BlackHeight >= Gray.transform.position.y + 0.5 * GrayHeight) {
			IsBlackUp = false;
		}
		if(Black.transform.position.y - 0.5 * BlackHeight <= Gray.transform.position.y - 0.5 * GrayHeight) {
			IsBlackUp = true;
		}
	}

	/// <summary>
	/// The test order matters. Red wholly above Gray is IsUp, and wholly below is IsDown. Red
	/// overlapping Black's edge on the side of its centre is IsMiddle. Anything else, where Red
	/// touches Gray but not Black, counts as a win.
	/// </summary>
	void Result() {
		if (Red.transform.position.y - 0.5 * RedHeight > Gray.transform.position.y + 0.5 * GrayHeight) {
			PlayerControl.IsUp = true;
		}
		else if (Red.transform.position.y + 0.5 * RedHeight < Gray.transform.position.y - 0.5 * GrayHeight) {
			PlayerControl.IsDown = true;
		}
		else if ((Red.transform.position.y - 0.5 * RedHeight <= Black.transform.position.y + 0.5 * BlackHeight && Red.transform.position.y > Black.transform.position.y)
		         ||
		         (Red.transform.position.y + 0.5 * RedHeight >= Black.transform.position.y - 0.5 * BlackHeight && Red.transform.position.y<Black.transform.position.y)) {
			PlayerControl.IsMiddle = true;
			GameManager.IsShake1 = true;
			Percentage = 1.0f;
		}
		else {
			PlayerControl.IsWin = true;
			float t1, t2;
			float r = Red.transform.position.y;
			float g = Gray.transform.position.y;
			float b = Black.transform.position.y;
			float A, H;
			// In this case Red is clear above Black. A is the gap from Black's top to Red's
			// bottom. H is Gray's top minus Black's top plus half of Red's height. For example,
			// with Gray 100, Black 60, Red 20 and b = g, H is 30. An A of 15 gives t1 = 0.5 and a
			// Percentage of 0.65.
			if(r-RedHeight*0.5f-(b+BlackHeight*0.5f)>0) {
				A = Red.transform.position.y-0.5f*RedHeight - (Black.transform.position.y+0.5f*BlackHeight);
				H = (GrayHeight-BlackHeight+RedHeight)*0.5f-(b-g);
				t1 = A/H;
				Debug.Log("t1 = " + t1);
				GameManager.IsShake2 = true;
				Percentage = (1-t1)*0.5f + 0.4f;
			}
			else {
				// The mirror case, with Red clear below Black: the gap and span are measured down
				// from Black's bottom to Gray's bottom.
				A = Black.transform.position.y-0.5f*BlackHeight - (Red.transform.position.y+0.5f*RedHeight);
				H = (GrayHeight-BlackHeight+RedHeight)*0.5f+(b-g);
				t2 = A/H;
				Debug.Log("t2 = " + t2);
				GameManager.IsShake2 = true;
				Percentage = (1-t2)*0.5f + 0.4f;
			}
		}
		Debug.Log ("Per = " + Percentage);
	}

	/// <summary>
	/// Sets every direction to up and puts Red back at y −272. Counts 1 to 9 each set the speeds,
	/// the Black and Gray scales, and Gray's height. Later counts run faster with narrower bars.
	/// Any other count changes only the directions.
	/// </summary>
	void BarChange() {
		IsRedUp = true;
		IsGrayUp = true;
		IsBlackUp = true;
		if (PlayerControl.Count == 1) {
			Speed1 = 400;
			Speed2 = 0;
			Speed3 = 0;
			// Changes the sprite scale. The new heights reach ChangeDirection and Result through
			// the bounds read in Update.
			Black.scale = new Vector3(100, 130, 1);
			Gray.scale = new Vector3(100, 90, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -120, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=2 && PlayerControl.Count<3) {
			Speed1 = 425;
			Speed2 = 0;
			Speed3 = 0;
			Black.scale = new Vector3(100, 115, 1);
			Gray.scale = new Vector3(100, 85, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, 30, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=3 && PlayerControl.Count<4) {
			Speed1 = 425;
			Speed2 = 0;
			Speed3 = 0;
			Black.scale = new Vector3(100, 105, 1);
			Gray.scale = new Vector3(100, 80, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -200, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=4 && PlayerControl.Count<5) {
			Speed1 = 450;
			// From count 4, Gray moves as well as Red. From count 6, Black also moves inside Gray.
			Speed2 = 70;
			Speed3 = 0;
			Black.scale = new Vector3(100, 92, 1);
			Gray.scale = new Vector3(100, 72, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=5 && PlayerControl.Count<6) {
			Speed1 = 475;
			Speed2 = 75;
			Speed3 = 0;
			Black.scale = new Vector3(100, 90, 1);
			Gray.scale = new Vector3(100, 70, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, 50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=6 && PlayerControl.Count<7) {
			Speed1 = 475;
			Speed2 = 90;
			Speed3 = 12;
			Black.scale = new Vector3(100, 85, 1);
			Gray.scale = new Vector3(100, 65, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=7 && PlayerControl.Count<8) {
			Speed1 = 525;
			Speed2 = 110;
			Speed3 = 12;
			Black.scale = new Vector3(100, 68, 1);
			Gray.scale = new Vector3(100, 52, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count>=8 && PlayerControl.Count<9) {
			Speed1 = 550;
			Speed2 = 125;
			Speed3 = 15;
			Black.scale = new Vector3(100, 55, 1);
			Gray.scale = new Vector3(100, 45, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
		else if (PlayerControl.Count == 9) {
			Speed1 = 600;
			Speed2 = 130;
			Speed3 = 20;
			Black.scale = new Vector3(100, 50, 1);
			Gray.scale = new Vector3(100, 40, 1);
			Gray.transform.position = new Vector3(Gray.transform.position.x, -50, -0.2f);
			Red.transform.position = new Vector3(Red.transform.position.x, -272, -0.4f);
		}
	}
}
