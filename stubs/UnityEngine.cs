// Stand-in for the Unity engine, which can't run here: only what src/ and example/ call,
// with a plain clock, frame loop and physics step so that the scripts' jobs run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement {}
namespace UnityEngine.UI {}

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }
		/// <summary>
		/// Only null is false here; Unity's operator also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o){ return o != null; }
	}

	public class Sprite : Object {}
	public class GUISkin : Object {}
	public class AudioClip : Object {}

	public class GameObject : Object {
		public static List<GameObject> all = new List<GameObject>();
		List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name, params Type[] types){
			this.name = name;
			all.Add(this);
			transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}
		public Component AddComponent(Type t){
			Component c = (Component)Activator.CreateInstance(t);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>(){ return GetComponents<T>().FirstOrDefault(); }
		public T[] GetComponents<T>(){ return components.OfType<T>().ToArray(); }
		/// <summary>
		/// Only flips the flag. Unlike Unity, it sends no OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value){ activeSelf = value; }
		/// <summary>
		/// Finds inactive objects too, unlike Unity, where Find returns only active ones.
		/// </summary>
		public static GameObject Find(string name){ return all.Find(g => g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag){ return all.Find(g => g.tag == tag); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(){
			T found = GetComponent<T>();
			foreach (Transform child in transform.children) if (found == null) found = child.GetComponentInChildren<T>();
			return found;
		}
		public void SendMessage(string method, object value = null){
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Calls the method on this component alone, unlike Unity, which sends it to every
			// script on the object.
			if (m != null) m.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
		}
	}

	public class Transform : Component {
		public Vector3 position, localScale = Vector3.one;
		public Quaternion localRotation, rotation;
		public List<Transform> children = new List<Transform>();
		/// <summary>
		/// Adds to the new parent's list without removing the child from an old parent's children,
		/// which Unity does.
		/// </summary>
		public void SetParent(Transform parent){ parent.children.Add(this); }
		public Transform FindChild(string name){ return children.Find(c => c.name == name); }
	}
	public class RectTransform : Transform {}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message){ Debug.Log(message); }
		public void Invoke(string method, float seconds){ Engine.invokes.Add((Engine.time + seconds, this, method)); }
		public void CancelInvoke(string method){ Engine.invokes.RemoveAll(i => i.script == this && i.method == method); }
	}

	public class Animator : Behaviour {}
	public class Collider2D : Behaviour {}
	public class BoxCollider2D : Collider2D {}
	public class SpriteRenderer : Component {
		public Sprite sprite;
	}
	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip){ Debug.Log("sound: " + clip.name); }
	}
	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		Vector3 force;
		public void AddForce(Vector2 f){ force += f; }
		// One physics step, mass 1.
		public void Step(){
			velocity = velocity + (force + new Vector3(0, -9.81f * gravityScale, 0)) * Engine.dt;
			force = Vector3.zero;
			transform.position += (Vector3)velocity * Engine.dt;
		}
	}

	public class Camera : Behaviour {
		/// <summary>
		/// Throws when no object carries the MainCamera tag, where Unity gives null.
		/// </summary>
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); } }
		// Orthographic, size 5.
		public Vector3 ViewportToWorldPoint(Vector3 p){
			float h = 5, w = h * Screen.width / Screen.height;
			return transform.position + new Vector3((p.x * 2 - 1) * w, (p.y * 2 - 1) * h, p.z);
		}
	}

	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
	}

	public static class Physics2D {
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		public static void IgnoreLayerCollision(int a, int b){ ignored.Add((a, b)); ignored.Add((b, a)); }
		public static bool GetIgnoreLayerCollision(int a, int b){ return ignored.Contains((a, b)); }
	}

	public class WaitForSeconds {
		/// <summary>
		/// Takes no note of the seconds, unlike Unity, where yielding it delays a coroutine by that
		/// time.
		/// </summary>
		public WaitForSeconds(float seconds){}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 euler){ return new Quaternion { eulerAngles = euler }; }
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 one = new Vector2(1, 1);
		public Vector2(float x, float y){ this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v){ return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1);
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float f){ return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 ClampMagnitude(Vector3 v, float max){ return v.magnitude > max ? v * (max / v.magnitude) : v; }
	}

	// Kept in PlayerPrefs.txt, one key=value a line, so a value outlives the program.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> Read(){
			return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}
		public static int GetInt(string key, int defaultValue = 0){
			string v;
			return Read().TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
		}
		public static void SetInt(string key, int value){
			Dictionary<string, string> prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	// The stand-in's own frame loop and clock, the engine's part in running scripts.
	public static class Engine {
		public const float dt = 0.02f;
		public static float time;
		public static List<(float at, MonoBehaviour script, string method)> invokes = new List<(float, MonoBehaviour, string)>();

		// Sends a message to each enabled script on an active object.
		public static void Send(string method){
			foreach (MonoBehaviour s in GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(s => s.enabled).ToList()) s.SendMessage(method);
		}
		public static void Frame(){
			Send("FixedUpdate");
			foreach (Rigidbody2D body in GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<Rigidbody2D>())) body.Step();
			Send("Update");
			time += dt;
			foreach (var i in invokes.Where(i => i.at <= time).ToList()) {
				invokes.Remove(i);
				i.script.SendMessage(i.method);
			}
		}
	}
}
