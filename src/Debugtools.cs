/*
 * Keeps static debug state: where a battle started, a growing text log of card draws, and the two
 * context strings set while chat messages are parsed. It also holds a capped forwarder that sends
 * client exceptions to the server through gameServerCom together with playerDataVo.
 */
using System;
using UnityEngine;


namespace Dorrefen
{
	public class DebugTools
	{
		public static string battleStartedFrom = string.Empty;
		public static string initGameInformation = string.Empty;
		
		public static string exceptionDebugInfo1 = string.Empty;
		public static string exceptionDebugInfo2 = string.Empty;

		public static void DebugSendClientExceptionToServer (string unityControllerName, string debugMessage, string stackTrace)
		{
			DebugSendClientExceptionToServer (unityControllerName, debugMessage, stackTrace, null, null, null);
		}

		// maximum of exceptions is send to the server
		protected static int numExceptionsSentToServer;

		public static PlayerDataStorageVo playerDataVo;
		public static GameServerCommunicator gameServerCom;

		public static void AddDrawCardEventToLog (string turnString, int[] cardIds, int count)
		{
			// Any failure while building the entry, such as a null cardIds array reaching
			// ArrayToString, is swallowed and the entry is skipped.
			try {
				// draw, 
				initGameInformation = initGameInformation + DateTime.Now.ToLongTimeString () + " draw " +
				"\n   turn=" + turnString +
				" cardIds=" + ArrayToString (cardIds) +
				" count=" + count + "\n\n";
			} catch (Exception) {
			}
		}
		
		private static string ArrayToString (int[] ids)
		{
			// Joins ids with commas, e.g. {5, 7} gives "5,7". An empty array gives an empty
			// string.
			var info = string.Empty;
			foreach (var id in ids) {
				if (info != string.Empty) {
					info = info + "," + id.ToString ();
				} else {
					info = id.ToString ();
				}
			}
			
			return info;
		}

		public static void DebugSendClientExceptionToServer (string unityControllerName, string debugMessage, string stackTrace, string replay, string debug1, string debug2)
		{
			int max = Debug.isDebugBuild ? 50 : 10;
			// The check runs before the increment, so with max 10, sends happen at counts 0
			// through 10, eleven in all. Calls made while gameServerCom is null neither send nor
			// count.
			if (numExceptionsSentToServer > max) {
				return;
			}

			if (gameServerCom != null) {
				numExceptionsSentToServer++;
				gameServerCom.DebugSendClientExceptionToServer (playerDataVo, unityControllerName, debugMessage, stackTrace, replay, debug1, debug2);
			}
		}
	}
}
