// Stand-in for NGUI's UICamera (NGUI 3.x): the pointer state the game reads (GetMouse, GetTouch,
// currentCamera), onCustomInput called once a frame, and Notify, which delivers an event message
// (OnClick, OnPress...) to an object as NGUI does when the pointer hits it. The pointer is set
// through EngineRuntime.SetPointer; touch 0 follows it. Each frame the object under the pointer
// gets OnHover when the pointer enters or leaves it, OnPress on the left button's down and up, and
// OnClick (then OnDoubleClick for a second click within 0.25 s) when it is released over it without
// having been dragged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
	}

	public delegate void OnCustomInput();

	public static OnCustomInput onCustomInput;
	public static Camera currentCamera;
	public static GameObject hoveredObject;

	static MouseOrTouch[] mice = { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	static Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();
	static GameObject hovered, pressed, clicked;
	static float clickTime;
	static Vector2 pressPos;
	// NGUI's mouse drag threshold: a press that moved further before its release is a drag, no click.
	const float DragThreshold = 4f;

	public static MouseOrTouch GetMouse(int button) { return mice[button]; }

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch touch;
		if (!touches.TryGetValue(id, out touch)) touches[id] = touch = new MouseOrTouch();
		return touch;
	}

	static void EnsureCamera()
	{
		if (currentCamera != null) return;
		GameObject go = new GameObject("UI Camera");
		go.asset = true;
		currentCamera = go.AddComponent<Camera>();
		currentCamera.nearClipPlane = -10f;
		currentCamera.farClipPlane = 10f;
	}

	// Sends the message to every script of an active object. Pointer events do not reach an object
	// whose colliders are all disabled (a disabled UIButton), as NGUI's raycast would miss it.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		EnsureCamera();
		Collider[] colliders = go.GetComponents<Collider>();
		bool pointer = funcName == "OnClick" || funcName == "OnDoubleClick" || funcName == "OnPress" || funcName == "OnHover";
		if (pointer && colliders.Length > 0 && Array.TrueForAll(colliders, c => !c.enabled)) return;
		go.SendMessage(funcName, obj);
	}

	internal static void ProcessFrame()
	{
		EnsureCamera();
		Vector2 pos = Input.mousePosition;
		foreach (MouseOrTouch m in new[] { mice[0], mice[1], mice[2], GetTouch(0) })
		{
			m.pos = pos;
			m.current = hoveredObject;
		}
		GameObject over = hoveredObject;
		if (over != hovered)
		{
			if (hovered != null) Notify(hovered, "OnHover", false);
			hovered = over;
			if (over != null) Notify(over, "OnHover", true);
		}
		if (Input.GetMouseButtonDown(0) && over != null)
		{
			pressed = over;
			pressPos = pos;
			Notify(over, "OnPress", true);
		}
		if (Input.GetMouseButtonUp(0) && pressed != null)
		{
			GameObject released = pressed;
			pressed = null;
			Notify(released, "OnPress", false);
			if (released == over && (pos - pressPos).magnitude <= DragThreshold)
			{
				Notify(released, "OnClick", null);
				if (released == clicked && Time.realtimeSinceStartup - clickTime < 0.25f)
				{
					Notify(released, "OnDoubleClick", null);
					released = null;
				}
				clicked = released;
				clickTime = Time.realtimeSinceStartup;
			}
		}
		if (onCustomInput == null) return;
		try
		{
			onCustomInput();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	internal static void Reset()
	{
		onCustomInput = null;
		currentCamera = null;
		hoveredObject = hovered = pressed = clicked = null;
		mice = new[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
		touches.Clear();
	}
}
