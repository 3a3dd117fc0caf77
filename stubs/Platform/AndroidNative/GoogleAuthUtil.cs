// Stand-in for the Java class com.google.android.gms.auth.GoogleAuthUtil that the game reaches
// through UnityEngine.AndroidJavaClass: getToken gives the fixed local Google user's ID token,
// a JWT-shaped "header.payload.signature" whose payload carries its "sub" claim.
using System;
using System.Text;

namespace com.google.android.gms.auth
{
	public static class GoogleAuthUtil
	{
		/// <summary>The "sub" claim (Google user id) of the fixed local account.</summary>
		public const string LocalUserId = "110000000000000001001";

		public static string getToken(object context, string accountName, string scope)
		{
			string audience = scope.Substring(scope.LastIndexOf(':') + 1);
			return Part("{\"alg\":\"RS256\",\"typ\":\"JWT\"}") + "."
				+ Part("{\"iss\":\"accounts.google.com\",\"aud\":\"" + audience + "\",\"sub\":\"" + LocalUserId + "\",\"email\":\"" + accountName + "\"}") + "."
				+ Part("stand-in signature");
		}

		static string Part(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}
}
