// Stand-in for NGUI's NGUIDebug (NGUI 3.x): its lines go to the engine's log writer.
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
	public static void Log(params object[] objs)
	{
		string text = "";
		if (objs != null)
			foreach (object o in objs) text += (text.Length == 0 ? "" : ", ") + (o == null ? "null" : o.ToString());
		Debug.WriteLine("NGUIDebug: " + text);
	}

	public static void Clear() { }
}
