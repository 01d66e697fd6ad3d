// Stand-in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool isDestroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.isDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			// Anything that is neither a GameObject nor a Component comes back as the same
			// instance here, whereas Unity's Instantiate returns a new copy of any object.
			if (source == null) return original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = source.Copy(null, copies);
			foreach (Object o in copies.Values)
			{
				GameObject go = o as GameObject;
				if (go != null) foreach (Component c in go.components.ToArray()) c.Wake();
			}
			copy.name = source.name + "(Clone)";
			return copies[original];
		}

		public static void Destroy(Object obj)
		{
			if (obj) PlayerLoop.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			go.keepOnLoad = true;
		}

		internal virtual void DestroyNow() { isDestroyed = true; }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isPrefab, keepOnLoad;
		bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = PlayerLoop.makingPrefab;
			if (!isPrefab) PlayerLoop.scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
		/// object's behaviours and stops their coroutines when the object is deactivated.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			c.Wake();
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) if (c is T && c) return (T)c;
			return null;
		}

		/// <summary>
		/// Components on inactive objects are included here, while Unity's parameterless form skips
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component
		{
			foreach (Component c in components) if (c is T && c) found.Add((T)c);
			foreach (Transform child in transform.children) child.gameObject.Collect(found);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A name that no component answers is silently ignored here, whereas Unity by default logs
		/// an error for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && c) ((MonoBehaviour)c).Call(methodName);
		}

		internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
		{
			bool wasPrefab = PlayerLoop.makingPrefab;
			PlayerLoop.makingPrefab = true;
			GameObject copy = new GameObject(name);
			PlayerLoop.makingPrefab = wasPrefab;
			copy.isPrefab = false;
			PlayerLoop.scene.Add(copy);
			copy.active = active;
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				cc.CopyFrom(c);
				copy.components.Add(cc);
				copies[c] = cc;
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Copy(copy.transform, copies);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.DestroyNow();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			PlayerLoop.scene.Remove(this);
			base.DestroyNow();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		internal virtual void Wake() { }
		internal virtual void CopyFrom(Component source) { }

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			gameObject.components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				OnEnabledChanged();
			}
		}
		internal virtual void OnEnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal bool isStarted;
		internal int guiDepth;

		public static void print(object message) { Console.WriteLine(message); }

		internal MethodInfo Message(string methodName)
		{
			Dictionary<string, MethodInfo> byName;
			if (!messages.TryGetValue(GetType(), out byName)) messages[GetType()] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (!byName.TryGetValue(methodName, out found))
			{
				for (Type t = GetType(); found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				byName[methodName] = found;
			}
			return found;
		}

		internal bool Call(string methodName)
		{
			MethodInfo m = Message(methodName);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(this, null);
				if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.exceptions.Add(e.InnerException);
				Console.WriteLine(e.InnerException);
			}
			return true;
		}

		internal override void Wake()
		{
			if (gameObject.isPrefab) return;
			Call("Awake");
			if (enabled) Call("OnEnable");
		}

		/// <summary>
		/// Field values are copied as they stand, so references to objects inside the copied
		/// hierarchy still point at the originals, whereas Unity redirects them to the matching
		/// clones.
		/// </summary>
		internal override void CopyFrom(Component source)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(this, f.GetValue(source));
			enabled = ((MonoBehaviour)source).enabled;
		}

		internal override void OnEnabledChanged()
		{
			if (!gameObject.isPrefab) Call(enabled ? "OnEnable" : "OnDisable");
		}

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			if (enabled) Call("OnDisable");
			Call("OnDestroy");
			base.DestroyNow();
			PlayerLoop.coroutines.RemoveAll(c => c.owner == this);
		}

		public void StartCoroutine(IEnumerator routine) { Run(routine, null); }

		public void StartCoroutine(string methodName) { Run((IEnumerator)Message(methodName).Invoke(this, null), methodName); }

		public void StartCoroutine(string methodName, object value) { Run((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, new object[] { value }), methodName); }

		void Run(IEnumerator routine, string methodName)
		{
			PlayerLoop.Coroutine c = new PlayerLoop.Coroutine();
			c.owner = this;
			c.routine = routine;
			c.methodName = methodName;
			PlayerLoop.coroutines.Add(c);
			c.Step();
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
		}
	}
}
