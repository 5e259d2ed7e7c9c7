// Stand-in for the phone's share and exit SDK, which can't be had here: the share prints what it
// would hand to the phone's share sheet, and the exit quits the program.
using System;
using UnityEngine;

public static class EasySDK {
	public static void CallShare (string content, string title) {
		Console.WriteLine("share: " + title + " " + content);
	}

	public static void CallExit () {
		Application.Quit();
	}
}
