// Stand-in for the Unity engine: the frame loop the host drives. Input is set beforehand
// (Click, Key, Button, Type); Frame runs Start, Update, coroutines, the destroy queue, OnGUI,
// the destroy queue again and a pending level load; controls holds the frame's screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string methodName;
			public float resumeAt;
			public int resumeFrame;

			/// <summary>Runs to the next yield; false when the routine has ended.</summary>
			public bool Step()
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e) { exceptions.Add(e); Console.WriteLine(e); more = false; }
				if (!more) { coroutines.Remove(this); return false; }
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				resumeAt = Time.time + (wait == null ? 0f : wait.seconds);
				resumeFrame = Time.frameCount + 1;
				return true;
			}
		}

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool makingPrefab;
		internal static MonoBehaviour guiOwner, focusOwner;
		internal static int focusId;

		/// <summary>The controls of the last frame, in the order they were drawn.</summary>
		public static List<GUIControl> controls = new List<GUIControl>();
		/// <summary>Exceptions the game's scripts threw; as in Unity they are logged and the frame goes on.</summary>
		public static List<Exception> exceptions = new List<Exception>();
		/// <summary>Builds the named scene; set by the host.</summary>
		public static Action<string> BuildScene;
		public static bool isQuit;

		/// <summary>Objects made inside build are prefabs: out of the loop, no messages, until instantiated.</summary>
		public static void Prefab(Action build)
		{
			makingPrefab = true;
			try { build(); }
			finally { makingPrefab = false; }
		}

		public static void Register(string path, Object asset) { Resources.assets[path] = asset; }

		public static void Click(Vector2 point)
		{
			Input.isClick = true;
			Event.current.type = EventType.MouseDown;
			Event.current.screenPoint = point;
		}

		public static void Key(KeyCode key)
		{
			Input.keys.Add(key);
			Event.current.type = EventType.KeyDown;
			Event.current.keyCode = key;
		}

		public static void Button(string buttonName) { Input.buttons.Add(buttonName); }
		public static void Type(string text) { Input.inputString += text; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
				if (go && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && c) found.Add((MonoBehaviour)c);
			return found;
		}

		static void EnsureStarted(MonoBehaviour b)
		{
			if (b.isStarted) return;
			b.isStarted = true;
			b.Call("Start");
		}

		public static void Frame(float seconds)
		{
			Screen.ApplyPending();
			Time.frameCount++;
			Time.deltaTime = seconds;
			Time.time += seconds * Time.timeScale;
			if (Event.current.type == EventType.MouseDown) focusOwner = null;

			foreach (MonoBehaviour b in Behaviours())
				if (b && b.enabled) EnsureStarted(b);
			foreach (MonoBehaviour b in Behaviours())
				if (b && b.enabled) b.Call("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (coroutines.Contains(c) && c.resumeFrame <= Time.frameCount && c.resumeAt <= Time.time) c.Step();
			DestroyQueued();

			controls = new List<GUIControl>();
			List<MonoBehaviour> gui = Behaviours().FindAll(b => b.Message("OnGUI") != null);
			gui.Sort((a, b) => a.guiDepth.CompareTo(b.guiDepth));
			foreach (MonoBehaviour b in gui)
			{
				if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				EnsureStarted(b);
				guiOwner = b;
				GUI.matrix = Matrix4x4.identity;
				GUI.enabled = true;
				GUI.color = Color.white;
				GUI.depth = 0;
				GUI.textFieldCount = 0;
				GUI.nextName = null;
				b.Call("OnGUI");
				b.guiDepth = GUI.depth;
			}
			guiOwner = null;
			DestroyQueued();

			Event.current = new Event();
			Input.keys.Clear();
			Input.buttons.Clear();
			Input.isClick = false;
			Input.inputString = string.Empty;

			if (Application.levelToLoad != null)
			{
				string level = Application.levelToLoad;
				Application.levelToLoad = null;
				foreach (GameObject go in scene.ToArray())
					if (go && !go.keepOnLoad && (go.transform.parent == null || !go.transform.parent.gameObject.keepOnLoad)) go.DestroyNow();
				Application.loadedLevelName = level;
				if (BuildScene != null) BuildScene(level);
			}
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queued) o.DestroyNow();
			}
		}
	}
}
