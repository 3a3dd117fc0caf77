// Stand-in for UnityEngine.GameObject (Unity 4.x): components, active flags, layer, Find, SendMessage
// and the blank-placeholder rule (a placeholder asked for a component it lacks gets a new one).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool placeholder;
		internal bool asset;
		internal bool instanceRoot;
		internal bool dontDestroyOnLoad;
		Transform ownTransform;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Scene.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				GameObject g = this;
				while (true)
				{
					if (!g.activeSelfFlag) return false;
					Transform p = g.ownTransform.parentTransform;
					if (p == null) return !g.asset;
					g = p.go;
				}
			}
		}

		// True when the object belongs to the scene (not a prefab asset held by a field).
		internal bool inScene
		{
			get
			{
				GameObject g = this;
				while (g.ownTransform.parentTransform != null) g = g.ownTransform.parentTransform.go;
				return !g.asset && !g.destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			Scene.ActivationChanged(this, before);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (destroyed) return null;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Scene.RegisterBehaviour(mb);
				if (placeholder) Placeholders.Fill(mb);
				if (activeInHierarchy) Scene.Wake(mb);
			}
			return c;
		}

		static bool CanAdd(Type type)
		{
			return !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type) && type != typeof(Transform);
		}

		// A placeholder asked for a component it lacks gets one, except that a placeholder of the
		// scene is not given an item the game fills with its own data (a card entry): a container
		// holds none of those until the game adds them. A copy of a prefab gets any component. A
		// part of an object that carries one of the game's scripts does not carry that script again
		// (a location button's texture holds no second button bindings).
		Component AddForPlaceholder(Type type)
		{
			if (!placeholder || destroyed || !CanAdd(type)) return null;
			if (!instanceRoot && Placeholders.CarriesGameData(type)) return null;
			if (type.Assembly != typeof(Object).Assembly)
				for (Transform p = transform.parentTransform; p != null; p = p.parentTransform)
					if (p.go.components.Exists(c => !c.destroyed && type.IsInstanceOfType(c))) return null;
			return AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return AddForPlaceholder(type);
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			Component found = FindInChildren(type, transform);
			if (found != null || !placeholder) return found;
			// A placeholder gives what it already holds, even when inactive, before adding.
			List<Component> held = new List<Component>();
			CollectInChildren(type, transform, true, held);
			return held.Count > 0 ? held[0] : PartOfCopy(type) ? null : AddForPlaceholder(type);
		}

		// Below the root of a prefab copy the placeholders are the prefab's parts: the game's
		// scripts found in them are those the prefab gave them, so none is added there.
		bool PartOfCopy(Type type)
		{
			if (instanceRoot || !typeof(MonoBehaviour).IsAssignableFrom(type) || type.Assembly == typeof(Object).Assembly) return false;
			for (Transform p = ownTransform.parentTransform; p != null; p = p.parentTransform)
				if (p.go.instanceRoot) return true;
			return false;
		}

		static Component FindInChildren(Type type, Transform t)
		{
			if (!t.go.activeInHierarchy) return null;
			foreach (Component c in t.go.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			foreach (Transform child in t.children.ToArray())
			{
				Component found = FindInChildren(type, child);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, transform, includeInactive, list);
			if (list.Count == 0 && placeholder && !includeInactive) CollectInChildren(type, transform, true, list);
			if (list.Count == 0 && placeholder && !destroyed)
			{
				// A copy of a prefab gets the component itself, a scene placeholder on a new child
				// (so that the game's clean-up of found entries does not destroy the container).
				Component added = null;
				if (instanceRoot) added = AddForPlaceholder(type);
				else if (CanAdd(type) && !Placeholders.CarriesGameData(type) && !PartOfCopy(type))
				{
					GameObject child = EngineRuntime.CreatePlaceholder(type.Name);
					child.layer = layer;
					child.transform.SetParent(transform, false);
					added = child.AddForPlaceholder(type);
				}
				if (added != null) list.Add(added);
			}
			return list.ToArray();
		}

		static void CollectInChildren(Type type, Transform t, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in t.children.ToArray()) CollectInChildren(type, child, includeInactive, list);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			Component[] found = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}

		// Calls the method of that name on every script of the object (any access level), with the
		// value when the method takes one.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, methodName, value == null ? new object[0] : new object[] { value });
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			foreach (GameObject g in Scene.LiveObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (fromRoot && g.transform.parent != null) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(rest);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<Renderer>();
			g.AddComponent<BoxCollider>();
			return g;
		}
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
