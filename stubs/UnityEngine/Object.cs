// Stand-in for the Unity engine (UnityEngine): Object (with Unity's "fake null"), Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objName; }
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

		// A destroyed object compares equal to null and converts to false, as in Unity.
		static bool Alive(Object o) { return o is not null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		/// <summary>
		/// Unlike ==, Equals compares references only, so a destroyed object does not Equal null
		/// here, whereas Unity's Equals treats it as null just as == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object Clone() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null) go.keep = true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Camera camera { get { return go.camera; } }
		public AudioSource audio { get { return go.audio; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { if (on == value) return; on = value; Engine.Sync(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		// Awake ran; OnEnable ran without a later OnDisable; Start ran.
		internal bool awoken, live, started;

		public void Invoke(string methodName, float time) { Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Time.time + time }); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}
}
