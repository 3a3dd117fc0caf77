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

	// As in NGUI, the toggles of one group (not 0) are radio buttons: checking one clears the others,
	// and a click does not clear the checked one.
	public int group;

	public bool value
	{
		get { return state; }
		set
		{
			state = value;
			if (value && group != 0)
				foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.state = false;
		}
	}

	void OnClick()
	{
		if (enabled) value = group != 0 || !value;
	}
}

public class UIButtonKeys : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour { }

public class UIKeyBinding : MonoBehaviour { }

public class UILocalize : MonoBehaviour { }
