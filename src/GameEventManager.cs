using UnityEngine;
using System.Collections;

/// <summary>
/// The round's start and end events. Scripts add their handlers in OnEnable and remove them in
/// OnDisable; a trigger with no handler does nothing.
/// </summary>
public static class GameEventManager {

	public delegate void GameEvent();

	public static event GameEvent GameStart;
	public static event GameEvent GameOver;

	public static void TriggerGameStart() {
		if(GameStart != null) {
			GameStart();
		}
	}

	public static void TriggerGameOver() {
		if(GameOver != null) {
			GameOver();
		}
	}
}
