// A plain stand-in for the Unity engine, so that the ship grid's scripts build and run here; it is
// not the engine. It holds only the members that the scripts and the example host call.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// A new GameObject holding a copy of each component of the original, fields and all.
		/// </summary>
		public static Object Instantiate(Object original){
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name);
			copy.components.Clear();
			foreach(Component component in source.components){
				Component componentCopy = (Component)component.MemberwiseClone();
				componentCopy.gameObject = copy;
				copy.components.Add(componentCopy);
			}
			return copy;
		}

		/// <summary>
		/// Takes the object out of the scene: it is no longer active.
		/// </summary>
		public static void Destroy(Object obj){
			((GameObject)obj).SetActive(false);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf {get; private set;} = true;
		public GameObject(string name){
			this.name = name;
			AddComponent<Transform>();
		}
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component {
			foreach(Component component in components){
				if(component is T found)
					return found;
			}
			return null;
		}
		public void SetActive(bool value){
			activeSelf = value;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Transform parent;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool flipX;
	}

	/// <summary>
	/// A blank placeholder: no art, only a name.
	/// </summary>
	public class Sprite : Object {
	}

	public struct Vector2 {
		public float x;
		public float y;
		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}
		public static implicit operator Vector2(Vector3 vector){
			return new Vector2(vector.x, vector.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public Vector3(float x, float y) : this(x, y, 0){
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		/// <summary>
		/// Set by the host for one frame: the button held down, or -1 for none.
		/// </summary>
		public static int buttonDown = -1;
		public static bool GetMouseButtonDown(int button){
			return button == buttonDown;
		}
	}

	public class Camera {
		public static Camera main = new Camera();
		/// <summary>
		/// A screen point is the world point with the same x and y.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position){
			return position;
		}
	}

	public static class Mathf {
		public static int Abs(int value){
			return Math.Abs(value);
		}
	}

	public static class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}
	}
}
