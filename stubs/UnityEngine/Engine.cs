// Stand-in for the Unity engine's runtime: the frame loop (Awake, Start, FixedUpdate, Update,
// Invoke, coroutines, LateUpdate, OnRenderImage, Destroy at the frame's end), scenes that the host
// registers by name, Instantiate, SendMessage, and the small static services (Time, Input,
// Application, PlayerPrefs, SystemInfo, QualitySettings, Screen, Debug, Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stubs
{
	/// <summary>The host's handle on the engine stand-in.</summary>
	public static class Engine
	{
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly HashSet<Object> toDestroy = new HashSet<Object>();
		static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string pendingScene;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysNextFrame = new HashSet<KeyCode>();
		static float fixedAccumulator;

		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>Runs after each frame's Update calls; the network stand-ins hang their message handling here.</summary>
		public static event Action FrameHooks;
		/// <summary>What Application.platform reports: STUBS_PLATFORM, a RuntimePlatform name; unset, LinuxPlayer.</summary>
		public static RuntimePlatform Platform = Enum.TryParse(Environment.GetEnvironmentVariable("STUBS_PLATFORM"), out RuntimePlatform named) ? named : RuntimePlatform.LinuxPlayer;
		public static string DeviceFolder = Environment.GetEnvironmentVariable("STUBS_DEVICE") is string d && d.Length > 0 ? d : "device";

		public static IEnumerable<GameObject> SceneObjects => sceneObjects.Where(g => !g.destroyed).ToArray();
		public static string LoadedScene { get; private set; } = "";

		/// <summary>Clears the scene, time, keys, errors and preferences, and makes deviceFolder the device.</summary>
		public static void Reset(string deviceFolder)
		{
			foreach (GameObject g in sceneObjects) g.destroyed = true;
			sceneObjects.Clear(); behaviours.Clear(); toDestroy.Clear(); invokes.Clear(); coroutines.Clear();
			keysDown.Clear(); keysNextFrame.Clear(); Errors.Clear();
			pendingScene = null; LoadedScene = ""; fixedAccumulator = 0;
			Time.time = Time.unscaledTime = Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			DeviceFolder = deviceFolder;
			PlayerPrefs.Reload();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterResource(string name, GameObject prefab) => resources[name] = MakePrefab(prefab);

		/// <summary>Takes an object and its children out of the scene, as a prefab asset that Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (GameObject g in go.Tree(true)) { g.isPrefab = true; sceneObjects.Remove(g); }
			behaviours.RemoveAll(b => b.gameObject.isPrefab);
			return go;
		}

		/// <summary>Opens a scene now: the old scene's objects are destroyed and the builder makes the new ones.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				LogError("Level '" + name + "' couldn't be loaded because it is not registered.");
				return;
			}
			foreach (GameObject g in sceneObjects) g.destroyed = true;
			foreach (MonoBehaviour b in behaviours) b.destroyed = true;
			sceneObjects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); toDestroy.Clear();
			LoadedScene = name;
			Build(build);
		}

		/// <summary>Runs a builder; Awake is called once it has wired every object, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			foreach (GameObject g in sceneObjects.ToArray()) if (g.transform.parent == null) AwakeTree(g);
			FlushDestroy();
		}

		internal static void RequestScene(string name) => pendingScene = name;

		public static void PressKey(KeyCode key) => keysNextFrame.Add(key);

		/// <summary>Runs one frame of dt seconds (before timeScale).</summary>
		public static void Step(float dt = 1f / 60f)
		{
			keysDown.Clear(); keysDown.UnionWith(keysNextFrame); keysNextFrame.Clear();
			Time.frameCount++;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour b in Live())
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Find(b.GetType(), "Start") != null && Call(b, "Start", Array.Empty<object>()) is IEnumerator routine) StartCoroutine(b, routine);
				}

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Message("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Message("Update");
			FrameHooks?.Invoke();
			RunInvokes();
			RunCoroutines();
			Message("LateUpdate");
			foreach (Camera cam in SceneObjects.SelectMany(g => g.GetComponents<Camera>()).Where(c => c.isActiveAndEnabled).ToArray())
				foreach (MonoBehaviour b in cam.GetComponents<MonoBehaviour>())
					if (b.isActiveAndEnabled && Find(b.GetType(), "OnRenderImage") != null)
						Call(b, "OnRenderImage", new object[] { new RenderTexture(), new RenderTexture() });
			FlushDestroy();
			foreach (AsyncOperation op in AsyncOperation.pending.ToArray())
				if (op.allowSceneActivation) { AsyncOperation.pending.Remove(op); op.isDone = true; pendingScene = op.sceneName; }
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		static MonoBehaviour[] Live() => behaviours.Where(b => !b.destroyed).ToArray();

		static void Message(string method)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.isActiveAndEnabled && Find(b.GetType(), method) != null)
					Call(b, method, Array.Empty<object>());
		}

		internal static void Register(GameObject go)
		{
			sceneObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b && !c.gameObject.isPrefab)
			{
				behaviours.Add(b);
				if (building == 0 && c.gameObject.activeInHierarchy) Awake(b);
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			if (building > 0 || go.isPrefab) return;
			foreach (GameObject g in go.Tree(false))
				foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) Awake(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			if (Find(b.GetType(), "Awake") != null) Call(b, "Awake", Array.Empty<object>());
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (obj is object) toDestroy.Add(obj);
		}

		static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object obj in batch)
				{
					if (obj is GameObject go)
					{
						foreach (GameObject g in go.Tree(true).ToArray())
						{
							g.destroyed = true;
							foreach (Component c in g.components) c.destroyed = true;
							sceneObjects.Remove(g);
						}
						go.transform.parentTransform?.children.Remove(go.transform);
					}
					else obj.destroyed = true;
				}
				behaviours.RemoveAll(b => b.destroyed);
			}
		}

		/// <summary>Copies an object with its children and components; references inside the copy point at the copy.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (Object o in map.Values) if (o is Component c) c.OnCloned();
			foreach (Object o in map.Values) if (o is Component c) Added(c);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
				map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Copies what the engine serializes: public and [SerializeField] fields of plain values, engine objects, arrays and lists.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object value = f.GetValue(from);
					Type ft = f.FieldType;
					if (value is Array array)
					{
						Array copy = Array.CreateInstance(ft.GetElementType(), array.Length);
						for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
						f.SetValue(to, copy);
					}
					else if (value is IList list && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(ft);
						foreach (object item in list) copy.Add(Remap(item, map));
						f.SetValue(to, copy);
					}
					else if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || value == null)
						f.SetValue(to, Remap(value, map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map) =>
			value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;

		internal static MethodInfo Find(Type type, string method)
		{
			if (methodCache.TryGetValue((type, method), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == method);
			return methodCache[(type, method)] = found;
		}

		/// <summary>Calls a script's method by name; an exception is logged, as the engine does, and the frame goes on.</summary>
		internal static object Call(MonoBehaviour target, string method, object[] args)
		{
			MethodInfo m = Find(target.GetType(), method);
			if (m == null) { LogError("Method " + method + " not found on " + target); return null; }
			ParameterInfo[] ps = m.GetParameters();
			object[] actual = ps.Length == 0 ? Array.Empty<object>() : args.Select((a, i) => a is string text && i < ps.Length && ps[i].ParameterType != typeof(string) && ps[i].ParameterType != typeof(object)
				? Convert.ChangeType(text, ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : a).ToArray();
			try { return m.Invoke(target, actual); }
			catch (TargetInvocationException e) { LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace); return null; }
		}

		/// <summary>Calls the method on every script of the object that has it; false when none has.</summary>
		public static bool Send(GameObject go, string method, params object[] args) => SendMessage(go, method, args, false);

		internal static bool SendMessage(GameObject go, string method, object[] args, bool requireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				if (Find(b.GetType(), method) != null) { received = true; Call(b, method, args); }
			if (!received && requireReceiver) LogError("SendMessage " + method + " has no receiver!");
			return received;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
			invokes.Add((owner, method, Time.time + time, repeat));

		/// <summary>Drops the owner's pending invokes of that method, or all of them for null.</summary>
		internal static void CancelInvoke(MonoBehaviour owner, string method) =>
			invokes.RemoveAll(inv => inv.owner == owner && (method == null || inv.method == method));

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time < inv.due || !invokes.Remove(inv)) continue;
				if (inv.repeat > 0) invokes.Add((inv.owner, inv.method, inv.due + inv.repeat, inv.repeat));
				Call(inv.owner, inv.method, Array.Empty<object>());
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (routine == null) { co.done = true; return co; }
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				object wait = co.routine.Current;
				// Only these three kinds of yielded value make a coroutine wait. Any other value,
				// such as a WaitForSeconds, lets the coroutine go on at the next frame's pass,
				// whereas Unity holds a WaitForSeconds for its time.
				bool ready = wait switch
				{
					WWW www => www.isDone,
					Coroutine inner => inner.done,
					AsyncOperation op => op.isDone,
					_ => true,
				};
				if (ready) Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); }
		}

		internal static void LogError(string message)
		{
			Errors.Add(message);
			Console.Error.WriteLine("ERROR: " + message);
		}
	}
}

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WP8Player, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }

	public enum KeyCode { None, Escape, Space, Return, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		/// <summary>Real seconds since the process started.</summary>
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Stubs.Engine.keysDown.Contains(key);
		/// <summary>
		/// A name that does not parse as a KeyCode member gives false here, with case ignored.
		/// Unity throws for a key name it does not know, and it uses its own names, such as "up",
		/// for the arrow keys.
		/// </summary>
		public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("WARNING: " + message);
		public static void LogError(object message) => Stubs.Engine.LogError(message?.ToString());
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		internal string sceneName;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress reads 0.9 from the moment the operation is made until it is done. Unity reports
		/// a value that climbs from 0 while the scene loads.
		/// </summary>
		public float progress => isDone ? 1f : 0.9f;
	}

	public static class Application
	{
		public static RuntimePlatform platform => Stubs.Engine.Platform;
		public static string loadedLevelName => Stubs.Engine.LoadedScene;
		/// <summary>
		/// The value is only stored. Frames run only when the host calls Engine.Step, so it sets no
		/// pace as it does in Unity.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string dataPath => Path.GetFullPath(Path.Combine(Stubs.Engine.DeviceFolder, "Data"));

		/// <summary>The scene opens on the next frame.</summary>
		public static void LoadLevel(string name) => Stubs.Engine.RequestScene(name);

		/// <summary>The scene opens on the first frame at which allowSceneActivation is true.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { sceneName = name };
			AsyncOperation.pending.Add(op);
			return op;
		}

		/// <summary>
		/// The address is only printed to standard output, whereas Unity hands it to the system to
		/// open.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		/// <summary>Writes a blank placeholder picture: nothing is rendered here.</summary>
		public static void CaptureScreenshot(string path)
		{
			// Unity writes the file at the end of the frame. This stub writes it at once, and
			// always writes the same blank picture.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	public static class Screen
	{
		/// <summary>There is no screen here to resize.</summary>
		public static void SetResolution(int w, int h, bool full) { }
	}

	public static class SystemInfo
	{
		/// <summary>Made once for the device folder and kept there.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Stubs.Engine.DeviceFolder, "deviceUniqueIdentifier");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				Directory.CreateDirectory(Stubs.Engine.DeviceFolder);
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, id);
				return id;
			}
		}
	}

	public static class QualitySettings
	{
		static int level = 3;
		/// <summary>
		/// These names and the starting level of 3 are fixed here, whereas Unity takes both from
		/// the project's quality settings.
		/// </summary>
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
		/// <summary>
		/// applyExpensiveChanges is ignored. Only the clamped index is stored, and nothing else
		/// changes.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}

	public static class Resources
	{
		/// <summary>
		/// Only prefabs given to Engine.RegisterResource are found, and nothing is read from disk,
		/// so any other path gives null.
		/// </summary>
		public static Object Load(string path) => Stubs.Engine.resources.TryGetValue(path, out GameObject prefab) ? prefab : null;
		/// <summary>
		/// The type argument is ignored, so a registered prefab comes back whatever type is asked
		/// for. Unity gives null when the asset at the path is not of that type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) => Load(path);
	}

	/// <summary>Saved to the device folder (STUBS_DEVICE) and read back at start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File => Path.Combine(Stubs.Engine.DeviceFolder, "PlayerPrefs.json");
		static Dictionary<string, object> Values => values ??= Read();

		internal static void Reload() => values = null;

		static Dictionary<string, object> Read()
		{
			var result = new Dictionary<string, object>();
			if (!System.IO.File.Exists(File)) return result;
			using var doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(File));
			foreach (var p in doc.RootElement.EnumerateObject())
			{
				string type = p.Value[0].GetString();
				System.Text.Json.JsonElement v = p.Value[1];
				result[p.Name] = type == "int" ? v.GetInt32() : type == "float" ? v.GetSingle() : (object)v.GetString();
			}
			return result;
		}

		/// <summary>
		/// Values reach the file only when Save runs, and Engine.Reset reloads from the file, so
		/// values set without Save are lost there. Unity also writes PlayerPrefs to disk when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Stubs.Engine.DeviceFolder);
			var doc = Values.ToDictionary(p => p.Key, p => new object[] { p.Value is int ? "int" : p.Value is float ? "float" : "string", p.Value });
			System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(doc));
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
	}
}
