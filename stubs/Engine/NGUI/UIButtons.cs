// Stand-in for NGUI's button-like components (NGUI 3.x): UIWidgetContainer, UIButtonColor,
// UIButton, UIToggle, and the components the game only finds, enables or removes (UIButtonKeys,
// UIButtonScale, UIKeyBinding, UILocalize).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer { }

public class UIButton : UIButtonColor
{
	// As in NGUI, the button is enabled while its collider is; a disabled button's collider is off,
	// so clicks no longer reach the object.
	public bool isEnabled
	{
		get
		{
			Collider c = gameObject.collider;
			return enabled && c != null && c.enabled;
		}
		set
		{
			Collider c = gameObject.collider;
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}
}

public class UIToggle : UIWidgetContainer
{
	bool state;

	public bool value { get { return state; } set { state = value; } }

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIButtonKeys : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour { }

public class UIKeyBinding : MonoBehaviour { }

public class UILocalize : MonoBehaviour { }
