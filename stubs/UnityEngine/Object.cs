// A plain stand-in for the Unity engine: objects, components and the scene they live in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Only a GameObject original works here, each component shallow-copied by
			// MemberwiseClone; Unity also accepts a component and copies its object with children.
			GameObject source = original as GameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			copy.components.Clear();
			foreach (Component c in source.components)
			{
				Component clone = c.CloneFor(copy);
				if (clone is Transform t)
					copy.transform = t;
				copy.components.Add(clone);
			}
			copy.SetActive(source.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		public static void Destroy(Object obj)
		{
			// Only a GameObject can be destroyed here, as the cast fails for a component, which
			// Unity would remove; Unity also sends OnDestroy, which this stub never does.
			Engine.destroying.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>A Transform subtype (RectTransform) takes the place of the object's transform.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			if (c is Transform)
			{
				components.Remove(transform);
				transform = c as Transform;
			}
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T found)
					return found;
			return null;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.active && o.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			c.awoken = c.started = false;
			return c;
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; the frame loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(new Engine.Routine { owner = this, body = routine });
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
	}

	public class RectTransform : Transform { }
}
