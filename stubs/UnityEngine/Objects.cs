// Stand-in for the Unity engine, not the engine itself: objects, components and the transform
// hierarchy. As in the engine, a destroyed object compares equal to null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A copy of a GameObject with its components and children, at the original's pose.</summary>
		public static Object Instantiate(Object original)
		{
			// Any original that is not a GameObject throws here, while Unity can also clone
			// components and other objects.
			var source = (GameObject)original;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = ((GameObject)original).Copy(null, original.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>Destroys now, or after t seconds at the end of that frame.</summary>
		public static void Destroy(Object obj, float t = 0)
		{
			// With no delay, a GameObject or component is removed at once here, while Unity
			// destroys it only after the current Update loop.
			if (t > 0)
				Engine.Later(Time.time + t, obj);
			else if (obj is GameObject go)
				go.Kill();
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake waits for the next frame or level load here, while Unity runs Awake during
			// AddComponent on an active object.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>This object first, then its children depth first; active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy)
				return null;
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		/// <summary>This object first, then its parents.</summary>
		public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

		/// <summary>
		/// A tag that no active object carries gives null here; Unity throws if the tag is not
		/// defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(o => o.tag == tag).ToArray();

		internal GameObject Copy(Transform parent, string copyName)
		{
			var copy = new GameObject(copyName) { tag = tag, layer = layer, activeSelf = activeSelf };
			copy.transform.Attach(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (var c in components.Skip(1))
				copy.components.Add(c.CloneFor(copy));
			foreach (var child in transform.children.ToList())
				child.gameObject.Copy(copy.transform, child.name);
			return copy;
		}

		internal void Kill()
		{
			destroyed = true;
			foreach (var c in components)
				c.destroyed = true;
			foreach (var child in transform.children.ToList())
				child.gameObject.Kill();
			transform.Attach(null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();

		internal Component CloneFor(GameObject owner)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is MonoBehaviour b)
				b.awoken = b.started = false;
			return c;
		}

		/// <summary>The engine's own work for this component once a frame, after the scripts' Update.</summary>
		internal virtual void Step() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the script's message method of that name, if it has one.</summary>
		internal void Send(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world pose, as SetParent does.</summary>
		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform p)
		{
			var worldPosition = position;
			var worldRotation = rotation;
			Attach(p);
			position = worldPosition;
			rotation = worldRotation;
		}

		internal void Attach(Transform p)
		{
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		internal Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform != null)
				p = parentTransform.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
