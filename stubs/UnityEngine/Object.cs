// Stand-in for the Unity engine, not the engine itself: it holds only the members that the game's
// scripts call, and the frame loop (engine.cs) that the start drives. No renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		private string object_name = "";

		public virtual string name { get { return object_name; } set { object_name = value; } }

		// As in Unity, a destroyed object counts as null.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if(!a || !b) return !a && !b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones a GameObject with its children and its components' field values. For a component
		/// original it returns the clone's matching component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if(original is GameObject) return clone((GameObject)original, null);
			Component component = (Component)original;
			GameObject copy = clone(component.gameObject, null);
			return copy.components[component.gameObject.components.IndexOf(component)];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			(copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform).position = position;
			return copy;
		}

		private static GameObject clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			copy.transform.position = original.transform.position;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			copy.transform.parent = parent;
			foreach(Component component in original.components)
			{
				if(component is Transform) continue;
				copy.attach((Component)component.MemberwiseClone());
			}
			foreach(Transform child in original.transform.children.ToArray()) clone(child.gameObject, copy.transform);
			return copy;
		}

		/// <summary>
		/// As in Unity, the object goes at the end of the frame, so it can still be used (and a child
		/// taken off it) in the frame that destroys it. A Transform cannot be destroyed.
		/// </summary>
		public static void Destroy(Object o)
		{
			if(o && !(o is Transform)) engine.doomed.Add(o);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public bool active = true;

		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }

		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			attach(transform);
			engine.scene.Add(this);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component component in components)
				if(type.IsInstanceOfType(component)) return component;
			return null;
		}

		public Component AddComponent(Type type)
		{
			return attach((Component)Activator.CreateInstance(type));
		}

		internal Component attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if(component is MonoBehaviour) engine.add((MonoBehaviour)component);
			return component;
		}

		/// <summary>
		/// active is the object's own flag, as in Unity 3; this sets it on all children too.
		/// </summary>
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach(Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public Renderer renderer { get { return gameObject.renderer; } }

		public Animation animation { get { return gameObject.animation; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return engine.start(this, routine); }
	}

	public class Transform : Component
	{
		private Vector3 world_position;

		private Transform parent_transform;

		internal List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 eulerAngles;

		/// <summary>
		/// The world position; children move with it.
		/// </summary>
		public Vector3 position
		{
			get { return world_position; }
			set { move(value - world_position); }
		}

		private void move(Vector3 by)
		{
			world_position += by;
			foreach(Transform child in children) child.move(by);
		}

		/// <summary>
		/// Setting the parent keeps the world position, as in Unity.
		/// </summary>
		public Transform parent
		{
			get { return parent_transform; }
			set
			{
				if(!ReferenceEquals(parent_transform, null)) parent_transform.children.Remove(this);
				parent_transform = value;
				if(!ReferenceEquals(value, null)) value.children.Add(this);
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		private Material renderer_material;

		public Material material
		{
			get { if(renderer_material == null) renderer_material = new Material(); return renderer_material; }
			set { renderer_material = value; }
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;

		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string property, float value) { floats[property] = value; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Seconds; the clip is silent here, it only takes this long.
		/// </summary>
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		private float end_time = -1;

		public bool isPlaying { get { return Time.time < end_time; } }

		public void Play() { end_time = clip ? Time.time + clip.length : -1; }

		public void Stop() { end_time = -1; }

		/// <summary>
		/// No sound device here: the clip is not heard.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public enum PlayMode { StopSameLayer, StopAll }

	public class Animation : Behaviour
	{
		/// <summary>
		/// Every clip lasts this long, so the scripts' loops that wait for an animation end.
		/// </summary>
		public const float clip_length = 0.5f;

		private string clip_name = "";

		private float end_time = -1;

		public bool isPlaying { get { return Time.time < end_time; } }

		public bool IsPlaying(string name) { return isPlaying && clip_name == name; }

		public bool Play() { return Play(""); }

		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

		public bool Play(string name, PlayMode mode)
		{
			clip_name = name;
			end_time = Time.time + clip_length;
			return true;
		}
	}

	public enum ForceMode { Force, Impulse }

	/// <summary>
	/// No physics here: a force moves nothing.
	/// </summary>
	public class Rigidbody : Component
	{
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
	}
}
