// Stands in for the Unity engine's running of scripts: the host's part (scenes and their builders,
// frames, input, the PlayerPrefs file, prefabs, reset) and the engine's (waking, Start, fixed steps
// with physics, Update, Invoke, coroutines, LateUpdate, rendering, OnGUI, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float resumeAt;
			public bool atEndOfFrame;
			public int steppedFrame;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeatRate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<Component> toWake = new List<Component>();
		static List<Object> toDestroy = new List<Object>();
		static List<Routine> routines = new List<Routine>();
		static List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building;
		static int frameCount;
		static float fixedTimeLeft;
		internal static int activeScene = -1;
		internal static int sceneToLoad = -1;

		/// <summary>Set while the host makes prefabs: objects kept outside every scene, never woken.</summary>
		public static bool makingPrefabs;
		public static bool quitRequested;
		public static readonly List<string> labels = new List<string>();

		// The host's part.

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadFirstScene() { Load(0); }

		/// <summary>Objects made inside wake together afterwards, in the order made, as a loaded scene's do.</summary>
		public static void Build(Action build)
		{
			building++;
			try {
				build();
			}
			finally {
				building--;
			}
			if (building == 0) {
				List<Component> waking = toWake;
				toWake = new List<Component>();
				waking.ForEach(Wake);
			}
		}

		public static void Run(float seconds, float frameLength = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f && !quitRequested; t += frameLength) {
				Frame(frameLength);
			}
		}

		public static void SetButton(string button, bool held) { Input.Set(button, held); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
		public static void SetPlayerPrefsFile(string path) { PlayerPrefs.Open(path); }

		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) {
				DestroyNow(go);
			}
			scenes.Clear();
			routines.Clear();
			invocations.Clear();
			toWake.Clear();
			toDestroy.Clear();
			labels.Clear();
			activeScene = sceneToLoad = -1;
			quitRequested = makingPrefabs = false;
			Time.time = Time.unscaledTime = fixedTimeLeft = 0;
			Time.timeScale = 1f;
			Input.Clear();
			Physics2D.Clear();
			PlayerPrefs.Open(null);
			AudioListener.pause = false;
		}

		// The engine's part.

		internal static void Register(GameObject go)
		{
			if (makingPrefabs) {
				go.isPrefab = true;
			}
			else {
				objects.Add(go);
			}
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.isPrefab) {
				return;
			}
			if (building > 0) {
				toWake.Add(c);
			}
			else {
				Wake(c);
			}
		}

		static void Wake(Component c)
		{
			if (c.awoken || !c || !c.gameObject.activeInHierarchy) {
				return;
			}
			c.awoken = true;
			Call(c, "Awake", null);
		}

		internal static void WakeHierarchy(GameObject go)
		{
			if (building > 0 || go.isPrefab) {
				return;
			}
			foreach (Component c in go.GetComponentsInChildren<Component>()) {
				Wake(c);
			}
		}

		internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		static MethodInfo Find(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			if (!methods.TryGetValue(key, out MethodInfo found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == method && m.GetParameters().Length <= 2).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				}
				methods[key] = found;
			}
			return found;
		}

		static bool Call(Component c, string method, object[] args)
		{
			MethodInfo m = Find(c.GetType(), method);
			if (m == null) {
				return false;
			}
			int count = m.GetParameters().Length;
			object result;
			try {
				result = m.Invoke(c, count == 0 ? null : args != null && args.Length == count ? args : args == null ? new object[count] : args.Take(count).ToArray());
			}
			catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.LogError(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && c is MonoBehaviour behaviour) {
				StartCoroutine(behaviour, routine);
			}
			return true;
		}

		/// <summary>SendMessage: every component of the object that has the method receives it.</summary>
		internal static bool Send(GameObject go, string method, object value)
		{
			// An object with no receiving component only yields false here; Unity's SendMessage,
			// with its default RequireReceiver option, logs an error.
			bool received = false;
			foreach (Component c in go.components.ToList()) {
				received |= Call(c, method, value == null ? null : new[] { value });
			}
			return received;
		}

		static List<Behaviour> Running()
		{
			List<Behaviour> running = new List<Behaviour>();
			foreach (GameObject go in objects.ToList()) {
				if (!go.destroyed && go.activeInHierarchy) {
					running.AddRange(go.components.OfType<Behaviour>().Where(b => b.enabled && b.started && !b.destroyed));
				}
			}
			return running;
		}

		static void Broadcast(string method, object[] args = null)
		{
			foreach (Behaviour b in Running()) {
				if (b && b.enabled && b.gameObject.activeInHierarchy) {
					Call(b, method, args);
				}
			}
		}

		internal static IEnumerable<T> Live<T>() where T : Component
		{
			return objects.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed);
		}

		/// <summary>Destroyed, or to be destroyed at the end of this frame.</summary>
		static bool Doomed(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				if (toDestroy.Contains(t.gameObject)) {
					return true;
				}
			}
			return c.destroyed || toDestroy.Contains(c);
		}

		static void RunStarts()
		{
			List<Behaviour> starting;
			do {
				starting = objects.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Behaviour>())
					.Where(b => b.awoken && !b.started && b.enabled && !Doomed(b)).ToList();
				foreach (Behaviour b in starting) {
					if (b && !b.started) {
						b.started = true;
						Call(b, "Start", null);
					}
				}
			} while (starting.Count > 0);
		}

		public static void Frame(float frameLength)
		{
			frameCount++;
			Time.unscaledTime += frameLength;
			Time.deltaTime = frameLength * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			fixedTimeLeft += Time.deltaTime;
			while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f) {
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameLength * Time.timeScale;
			Broadcast("Update");
			RunInvocations();
			RunRoutines(false);
			Broadcast("LateUpdate");
			foreach (Camera camera in Live<Camera>().Where(c => c.enabled).ToList()) {
				RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
				RenderTexture destination = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
				foreach (Behaviour behaviour in camera.gameObject.components.OfType<Behaviour>().Where(b => b.enabled).ToList()) {
					Call(behaviour, "OnRenderImage", new object[] { source, destination });
				}
			}
			labels.Clear();
			Broadcast("OnGUI");
			RunRoutines(true);
			List<Object> destroying = toDestroy;
			toDestroy = new List<Object>();
			destroying.ForEach(DestroyNow);
			Input.EndFrame();
			if (sceneToLoad >= 0) {
				int scene = sceneToLoad;
				sceneToLoad = -1;
				Load(scene);
			}
		}

		static void Load(int index)
		{
			foreach (GameObject go in objects.ToList()) {
				if (go.transform.parent == null && !go.dontDestroy) {
					DestroyNow(go);
				}
			}
			activeScene = index;
			Build(scenes[index].Value);
		}

		internal static int SceneIndex(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) {
				throw new ArgumentException("Scene '" + name + "' is not in the build");
			}
			return index;
		}

		internal static string SceneName(int index) { return index < 0 ? "" : scenes[index].Key; }

		// Destroying, at the end of the frame.

		internal static void Destroy(Object o)
		{
			if (o) {
				toDestroy.Add(o);
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy message reaches the destroyed components here, while Unity
		/// sends both.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o is GameObject go) {
				foreach (Transform child in go.transform) {
					DestroyNow(child.gameObject);
				}
				go.transform.parent?.children.Remove(go.transform);
				go.components.ForEach(c => c.destroyed = true);
				objects.Remove(go);
			}
			else if (o is Transform transform) {
				DestroyNow(transform.gameObject);
			}
			else if (o is Component c) {
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Instantiate: a copy of the hierarchy with what Unity serializes, references inside it
		// pointing at the copies; the copy then wakes.

		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject source = GameObjectOf(original);
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject copy = Copy(source, null, copies, made);
			foreach (KeyValuePair<Component, Component> pair in made) {
				foreach (FieldInfo field in SerializedFields(pair.Key.GetType())) {
					field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
				}
			}
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
			if (building > 0) {
				toWake.AddRange(copy.GetComponentsInChildren<Component>());
			}
			else {
				WakeHierarchy(copy);
			}
			return copies[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies, List<KeyValuePair<Component, Component>> made)
		{
			bool wasMakingPrefabs = makingPrefabs;
			makingPrefabs = false;
			GameObject copy = new GameObject(source.name);
			makingPrefabs = wasMakingPrefabs;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				Component made1 = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made1);
				if (c is Behaviour b) {
					((Behaviour)made1).enabled = b.enabled;
				}
				copies[c] = made1;
				made.Add(new KeyValuePair<Component, Component>(c, made1));
			}
			foreach (Transform child in source.transform) {
				Copy(child.gameObject, copy.transform, copies, made);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			bool engineType = type.Assembly == typeof(Engine).Assembly;
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Readonly fields and fields of types Unity does not serialize, such as
					// delegates, pass this test and get copied, whereas Unity skips them.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
						yield return f;
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object o) {
				return copies.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array) {
				Array copied = (Array)array.Clone();
				for (int i = 0; i < copied.Length; i++) {
					copied.SetValue(Remap(copied.GetValue(i), copies), i);
				}
				return copied;
			}
			// List elements are not remapped, so a list holding objects of the copied hierarchy
			// still points at the originals, where Unity points them at the copies. Dictionaries,
			// which Unity does not serialize, get copied too. A plain serializable class instance
			// is shared rather than cloned.
			if (value is IList || value is IDictionary) {
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}

		// Coroutines and Invoke, in scaled time.

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine { owner = owner, steps = steps };
			if (Step(routine)) {
				routines.Add(routine);
			}
			// The returned handle is not tied to the routine, unlike Unity's, which StopCoroutine
			// accepts.
			return new Coroutine();
		}

		static bool Step(Routine routine)
		{
			routine.steppedFrame = frameCount;
			if (!routine.steps.MoveNext()) {
				return false;
			}
			object wait = routine.steps.Current;
			// Any other yielded value, a Coroutine or WaitForFixedUpdate among them, resumes on
			// the next frame; Unity instead waits for the nested coroutine to finish or for the
			// next fixed step.
			routine.atEndOfFrame = wait is WaitForEndOfFrame;
			routine.resumeAt = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : 0f;
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine routine in routines.ToList()) {
				if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) {
					routines.Remove(routine);
				}
				else if (routine.atEndOfFrame == endOfFrame && (endOfFrame || routine.steppedFrame < frameCount) && Time.time >= routine.resumeAt - 1e-5f) {
					if (!Step(routine)) {
						routines.Remove(routine);
					}
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeatRate = repeatRate });
		}

		static void RunInvocations()
		{
			foreach (Invocation invocation in invocations.ToList()) {
				if (!invocation.owner) {
					invocations.Remove(invocation);
				}
				else if (Time.time >= invocation.at - 1e-5f && invocation.owner.gameObject.activeInHierarchy) {
					Call(invocation.owner, invocation.method, null);
					if (invocation.repeatRate < 0) {
						invocations.Remove(invocation);
					}
					else {
						invocation.at = Math.Max(invocation.at + invocation.repeatRate, Time.time);
					}
				}
			}
		}
	}
}
