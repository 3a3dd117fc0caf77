/*
 * Login method strings: Google account on Android, iOS Game Center, Steam, and a debug password
 * login.
 */
using UnityEngine;

namespace Dorrefen
{
public class LoginType
{
	public const string ANDROID_GOOGLE_ACCOUNT = "ANDROID_GOOGLE_ACCOUNT";
	public const string IOS_GAME_CENTER = "IOS_GAME_CENTER";
	public const string STEAM = "STEAM";
	public const string DEBUG_PASSWORD_LOGIN = "DEBUG_PASSWORD_LOGIN";
}
}
