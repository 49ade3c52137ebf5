// Stands in for the Unity engine, which is not on these machines: scene objects, their components
// and transforms. Engine.Step calls the scripts; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsAlive => !destroyed;

		/// <summary>
		/// An Object that is null or destroyed is false.
		/// </summary>
		public static implicit operator bool(Object obj) => (object)obj != null && obj.IsAlive;

		/// <summary>
		/// Copies a GameObject with its children and its components' field values.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = ((GameObject)original).Copy();
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Removes the object at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		/// <summary>
		/// Adds the object to the loaded scene; a RectTransform among the types takes the Transform's place.
		/// </summary>
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach (var type in types)
				if (type != typeof(RectTransform))
					Attach((Component)Activator.CreateInstance(type));
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
		}

		public T GetComponent<T>()
		{
			foreach (var component in components)
				if (component is T found)
					return found;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll(component => component is T).ConvertAll(component => (T)(object)component).ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			return component;
		}

		/// <summary>
		/// Calls the method of that name, public or not, on each component that has it.
		/// </summary>
		public void SendMessage(string methodName, params object[] value)
		{
			foreach (var component in components.ToArray())
				Engine.Call(component, methodName, value);
		}

		private void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		internal GameObject Copy()
		{
			var copy = new GameObject(name) { active = active };
			copy.components.Clear();
			foreach (var component in components)
				copy.Attach(component.Copy());
			foreach (Transform child in transform)
				child.gameObject.Copy().transform.Reparent(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal override bool IsAlive => gameObject;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string methodName, params object[] value) => gameObject.SendMessage(methodName, value);

		internal virtual Component Copy()
		{
			var copy = (Component)MemberwiseClone();
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the named method to its first yield at once; Engine.Step resumes it.
		/// </summary>
		public void StartCoroutine(string methodName, params object[] value)
		{
			Engine.Run(this, Engine.Call(this, methodName, value) as IEnumerator);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, time);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.Cancel(this, methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent => parentTransform;

		public Vector3 position
		{
			get { return parentTransform ? parentTransform.position + parentTransform.rotation * localPosition : localPosition; }
			set { localPosition = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 right => rotation * Vector3.right;

		/// <summary>
		/// Keeps the world position and rotation.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			var worldPosition = position;
			var worldRotation = rotation;
			Reparent(newParent);
			position = worldPosition;
			rotation = worldRotation;
		}

		internal void Reparent(Transform newParent)
		{
			if ((object)parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if ((object)newParent != null)
				newParent.children.Add(this);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position);
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		internal override Component Copy()
		{
			var copy = (Transform)base.Copy();
			copy.children = new List<Transform>();
			copy.parentTransform = null;
			return copy;
		}
	}

	public class RectTransform : Transform
	{
	}
}
