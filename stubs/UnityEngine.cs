// Stand-in for the Unity engine (UnityEngine): only what the game's scripts and the example host call. Engine.Run
// is the frame loop; nothing is drawn or simulated: a collider is a disc facing the ray, a clip runs out and sends its event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Unity's Object makes a destroyed object compare equal to null; this stub keeps the default
	/// ==, so only the destroyed flag marks it.
	/// </summary>
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		public override string ToString() { return name; }

		/// <summary>
		/// Destroys at once: the object leaves GameObject.all and its components are flagged
		/// immediately, unlike Unity, which destroys after the current update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if(obj is GameObject gameObject) {
				GameObject.all.Remove(gameObject);
				foreach(Component component in gameObject.components) component.destroyed=true;
			} else if(obj is Component component) component.gameObject.components.Remove(component);
			if(obj!=null) obj.destroyed=true;
		}
	}

	public class GameObject : Object {
		public static List<GameObject> all=new List<GameObject>();
		/// <summary>
		/// Any string is accepted as a tag, unlike Unity, which throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag="Untagged";
		public bool activeSelf { get; private set; }=true;
		public List<Component> components { get; }=new List<Component>();
		public Transform transform { get; }

		public GameObject(string name) {
			this.name=name;
			transform=AddComponent<Transform>();
			all.Add(this);
		}

		public void SetActive(bool value) { activeSelf=value; }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			var component=new T { gameObject=this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) { return all.Find(o => o.activeSelf&&o.name==name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(o => o.activeSelf&&o.tag==tag).ToArray(); }

		/// <summary>
		/// Only public methods are reached and a missing receiver is ignored silently; Unity's
		/// SendMessage also reaches non-public methods and by default logs an error when nothing
		/// receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value=null) {
			foreach(MonoBehaviour script in components.OfType<MonoBehaviour>().ToList()) script.Call(methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name=value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal virtual void Tick() { }
	}

	public class MonoBehaviour : Component {
		internal bool started;
		List<(IEnumerator routine, float wait)> routines=new List<(IEnumerator, float)>();
		List<(string method, float wait, float rate)> invokes=new List<(string, float, float)>();

		// A message: a returned IEnumerator runs as a coroutine.
		internal void Call(string methodName, object value=null) {
			MethodInfo method=GetType().GetMethod(methodName);
			if(method==null) return;
			object[] args=method.GetParameters().Length==0?null:new[] { value };
			if(method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine) StartCoroutine(routine);
		}

		public void StartCoroutine(IEnumerator routine) {
			if(routine.MoveNext()) routines.Add((routine, (routine.Current as WaitForSeconds)?.seconds??0));
		}

		public void StopAllCoroutines() { routines.Clear(); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add((methodName, time, repeatRate)); }

		internal override void Tick() {
			var waiting=routines;
			routines=new List<(IEnumerator, float)>();
			foreach(var r in waiting)
				if(r.wait-Time.deltaTime>Time.epsilon) routines.Add((r.routine, r.wait-Time.deltaTime));
				else StartCoroutine(r.routine);
			for(int i=0; i<invokes.Count; i++) {
				var invoke=invokes[i];
				invoke.wait-=Time.deltaTime;
				bool due=invoke.wait<=Time.epsilon;
				if(due) invoke.wait+=invoke.rate;
				invokes[i]=invoke;
				if(due) Call(invoke.method);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds=seconds; }
	}

	// The frame loop: fixed frames of 0.02 s; Start once before a script's first frame, then FixedUpdate, Update,
	// the timers (coroutines, InvokeRepeating, animations) and LateUpdate, on the active objects only.
	public static class Engine {
		public static void Run(float seconds) {
			for(int frame=(int)Math.Round(seconds/0.02f); frame>0; frame--) {
				// FixedUpdate is still called once per frame when timeScale is 0, with deltaTime
				// then 0; Unity calls FixedUpdate at its own fixed rate and not at all while time
				// is stopped.
				Time.deltaTime=0.02f*Time.timeScale;
				Time.timeSinceLevelLoad+=Time.deltaTime;
				foreach(string step in new[] { "Start", "FixedUpdate", "Update", null, "LateUpdate" })
					foreach(Component component in GameObject.all.SelectMany(o => o.components).ToList()) {
						if(component.destroyed||!component.gameObject.activeSelf) continue;
						if(step==null) component.Tick();
						else if(component is MonoBehaviour script&&script.started==(step!="Start")) {
							script.started=true;
							script.Call(step);
						}
					}
			}
		}
	}

	public static class Time {
		// A sum of frames is not exact.
		internal const float epsilon=1e-5f;
		public static float deltaTime;
		public static float timeScale=1;
		public static float timeSinceLevelLoad;
	}

	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation=Quaternion.identity;

		// Keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set { var p=position; var r=rotation; parentTransform=value; position=p; rotation=r; }
		}
		public Vector3 position {
			get { return parent==null?localPosition:parent.position+parent.rotation*localPosition; }
			set { localPosition=parent==null?value:Quaternion.Inverse(parent.rotation)*(value-parent.position); }
		}
		public Quaternion rotation {
			get { return parent==null?localRotation:parent.rotation*localRotation; }
			set { localRotation=parent==null?value:Quaternion.Inverse(parent.rotation)*value; }
		}
		public Vector3 eulerAngles { set { rotation=Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation*Vector3.forward; } }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x=x; this.y=y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x=x; this.y=y; this.z=z; }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x+b.x, a.y+b.y, a.z+b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x-b.x, a.y-b.y, a.z-b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x*d, a.y*d, a.z*d); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x*b.x+a.y*b.y+a.z*b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt(Dot(a-b, a-b)); }
		public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x=x; this.y=y; this.z=z; this.w=w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Degrees about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) { return Axis(0, 1, 0, y)*Axis(1, 0, 0, x)*Axis(0, 0, 1, z); }
		static Quaternion Axis(float x, float y, float z, float degrees) {
			float sin=(float)Math.Sin(degrees*Math.PI/360);
			return new Quaternion(x*sin, y*sin, z*sin, (float)Math.Cos(degrees*Math.PI/360));
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w*b.x+a.x*b.w+a.y*b.z-a.z*b.y, a.w*b.y-a.x*b.z+a.y*b.w+a.z*b.x,
				a.w*b.z+a.x*b.y-a.y*b.x+a.z*b.w, a.w*b.w-a.x*b.x-a.y*b.y-a.z*b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion p=q*new Quaternion(v.x, v.y, v.z, 0)*Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}
		public override string ToString() { return $"({x:F3}, {y:F3}, {z:F3}, {w:F3})"; }
	}

	public static class Mathf {
		public const float Rad2Deg=(float)(180/Math.PI);
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Abs(float f) { return Math.Abs(f); }
		/// <summary>
		/// Math.Clamp throws when min is above max; Unity's Mathf.Clamp does not throw.
		/// </summary>
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
	}

	public struct Touch { public Vector2 position; }

	public static class Input {
		// Set by the host.
		public static Touch[] touches=new Touch[0];
	}

	public struct Ray { public Vector3 origin, direction; }

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
	}

	// A screen pixel is 0.01 units across the camera's own plane; the ray goes along the camera's forward.
	public class Camera : Component {
		public Ray ScreenPointToRay(Vector2 position) {
			return new Ray { origin=transform.position+transform.rotation*new Vector3(position.x, position.y, 0)*0.01f, direction=transform.forward };
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo=new RaycastHit();
			float nearest=float.MaxValue;
			foreach(Collider collider in GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>())) {
				float along=Vector3.Dot(collider.transform.position-ray.origin, ray.direction);
				Vector3 point=ray.origin+ray.direction*along;
				if(along>=0&&along<nearest&&Vector3.Distance(point, collider.transform.position)<=collider.radius) {
					nearest=along;
					hitInfo=new RaycastHit { point=point, collider=collider };
				}
			}
			return hitInfo.collider!=null;
		}
	}

	public class Collider : Component { public float radius=0.5f; }
	public class MeshCollider : Collider { }
	public class WheelCollider : Collider { public float steerAngle, rpm, motorTorque, brakeTorque; }
	public class Collision { public GameObject gameObject; }

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 centerOfMass;
	}

	public struct SoftJointLimit {
		public float limit;
		public override string ToString() { return "limit "+limit; }
	}

	public class CharacterJoint : Component {
		public Rigidbody connectedBody;
		public Vector3 connectedAnchor;
		public SoftJointLimit swing1Limit, swing2Limit;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public int played;
		public void Play() { played++; }
		public void PlayOneShot(AudioClip clip) { played++; }
	}

	public static class AudioListener { public static bool pause; }

	public class AnimationClip : Object {
		public float length;
		// The function of the event at the clip's end, sent to the animated object.
		public string functionName;
	}

	public class Animation : Component {
		public AnimationClip clip;
		public List<AnimationClip> clips=new List<AnimationClip>();
		public string played;
		AnimationClip playing;
		float time;

		public void Play(string animation) {
			playing=clips.Find(c => c.name==animation);
			time=0;
			if(playing!=null) played=animation;
		}

		internal override void Tick() {
			if(playing==null||(time+=Time.deltaTime)<playing.length-Time.epsilon) return;
			AnimationClip ended=playing;
			playing=null;
			if(ended.functionName!=null) gameObject.SendMessage(ended.functionName);
		}
	}

	public class ParticleEmitter : Component { public bool emit=true; }

	public class Sprite : Object { }

	public static class PlayerPrefs {
		public static Dictionary<string, int> ints=new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue=0) { return ints.TryGetValue(key, out int value)?value:defaultValue; }
		public static void SetInt(string key, int value) { ints[key]=value; }
	}

	public class TextAsset : Object { public string text; }

	public static class Resources {
		// Reads Resources/PATH.* beside the program.
		public static Object Load(string path) {
			// A missing Resources folder throws DirectoryNotFoundException, and any file found
			// comes back as a TextAsset; Unity returns null for a missing asset and an object of
			// the asset's own type.
			string file=Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path+".*").FirstOrDefault();
			return file==null?null:new TextAsset { text=File.ReadAllText(file) };
		}
	}
}
