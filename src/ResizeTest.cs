/*
 * Each frame fits the NGUI root's manual height to the camera aspect, using the height read in
 * Start as the base, and shows the aspect in a label.
 */
using UnityEngine;

public class ResizeTest : MonoBehaviour 
{
	private int originalManualHeight;
	private UIRoot uiRoot;
	
	void Start () 
	{
		uiRoot = GameObject.Find("UIRoot").GetComponent<UIRoot>();
		originalManualHeight = uiRoot.manualHeight;
	}
	
	void Update () 
	{
		var screenFormatLabel =	GameObject.Find("labelScreenformat").GetComponent<UILabel>();
		if ( Camera.main.aspect < 1.6)
		{
			// Below 1.6 the height grows as the aspect shrinks: a base of 720 at aspect 1.333
			// gives 720 × 1.6 / 1.333 ≈ 864.
			uiRoot.manualHeight = (int) (originalManualHeight * 1.6f / Camera.main.aspect);
		}
		else
		{
			uiRoot.manualHeight = originalManualHeight;
		}
		
		string aspectString = Camera.main.aspect.ToString();
		if (aspectString.Length > 4)
		{
			// Keeps at most four characters, so 1.777778 shows as 1.77.
			aspectString = aspectString.Substring(0,4);
		}
		screenFormatLabel.text = aspectString;
	}
}
