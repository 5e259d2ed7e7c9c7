using UnityEngine;

/// <summary>
/// Sound on or off.
/// </summary>
public enum AudioState { turnOff, turnOn }	//声音的开启或者关闭

/// <summary>
/// Screenshot mode off or on.
/// </summary>
public enum ReviewState { Off, On }		//截图的状态，关闭 开启
