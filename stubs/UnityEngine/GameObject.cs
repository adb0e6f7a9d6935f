// Stands in for the Unity engine, which can't run here: objects, components, the scene and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static Object Instantiate(Object _original)
		{
			// Only prefabs are cloned, and they hold no more than their transform.
			GameObject original = (GameObject)_original;
			return new GameObject(original.name + "(Clone)", original.transform is RectTransform);
		}

		public static void Destroy(Object _obj)
		{
			// Destroys at once, children included; Unity waits until the end of the frame.
			GameObject obj = (GameObject)_obj;
			foreach (Transform child in obj.transform.m_lstChild.ToArray()) {
				Destroy(child.gameObject);
			}
			foreach (Component component in obj.m_lstComponent) {
				if (component is MonoBehaviour behaviour && MonoBehaviour.m_lstLive.Remove(behaviour)) {
					behaviour.Call("OnDestroy");
				}
			}
			obj.transform.SetParent(null);
			GameObject.m_lstScene.Remove(obj);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject {
			get { return m_gameObject; }
		}

		public Transform transform {
			get { return m_gameObject.transform; }
		}
	}

	public class MonoBehaviour : Component
	{
		internal static List<MonoBehaviour> m_lstLive = new List<MonoBehaviour>();
		private static List<KeyValuePair<MonoBehaviour, IEnumerator>> m_lstCoroutine = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		internal void Call(string _method)
		{
			// Unity calls its message methods by name, private ones too.
			MethodInfo method = GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke(this, null);
			}
		}

		public void StartCoroutine(IEnumerator _routine)
		{
			if (_routine.MoveNext()) {
				m_lstCoroutine.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, _routine));
			}
		}

		// The host calls this once a frame: FixedUpdate on each live behaviour, then one step of each coroutine.
		public static void RunFrame()
		{
			// Unlike Unity, this calls no Update, and behaviours on inactive objects still get
			// FixedUpdate.
			foreach (MonoBehaviour behaviour in m_lstLive.ToArray()) {
				behaviour.Call("FixedUpdate");
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> pair in m_lstCoroutine.ToArray()) {
				// Each yield waits exactly one frame whatever it yields, whereas in Unity a
				// yielded WaitForSeconds waits its time.
				if (!m_lstLive.Contains(pair.Key) || !pair.Value.MoveNext()) {
					m_lstCoroutine.Remove(pair);
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> m_lstScene = new List<GameObject>();
		internal List<Component> m_lstComponent = new List<Component>();
		private bool m_bActive = true;

		public GameObject(string _name) : this(_name, false)
		{
		}

		internal GameObject(string _name, bool _rect, bool _inScene = true)
		{
			name = _name;
			AddComponent(_rect ? typeof(RectTransform) : typeof(Transform));
			if (_inScene) {
				m_lstScene.Add(this);
			}
		}

		public Transform transform {
			get { return (Transform)m_lstComponent[0]; }
		}

		public bool activeSelf {
			get { return m_bActive; }
		}

		public void SetActive(bool _value)
		{
			m_bActive = _value;
		}

		// Finds an active object by name, or by a path "parent/child".
		public static GameObject Find(string _path)
		{
			string[] names = _path.Split('/');
			foreach (GameObject obj in m_lstScene) {
				Transform found = obj.name == names[0] ? obj.transform.Find(string.Join("/", names, 1, names.Length - 1)) : null;
				if (found != null && found.gameObject.IsActive()) {
					return found.gameObject;
				}
			}
			return null;
		}

		private bool IsActive()
		{
			return m_bActive && (transform.parent == null || transform.parent.gameObject.IsActive());
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in m_lstComponent) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type _type)
		{
			Component component = (Component)Activator.CreateInstance(_type);
			component.m_gameObject = this;
			m_lstComponent.Add(component);
			if (component is MonoBehaviour behaviour) {
				MonoBehaviour.m_lstLive.Add(behaviour);
				// Awake runs at once as in Unity, but Start is never called here.
				behaviour.Call("Awake");
			}
			return component;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> m_lstChild = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		// The stand-in has no rotation and places a child by its parent's position alone.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set {
				Vector3 origin = parent == null ? Vector3.zero : parent.position;
				localPosition = new Vector3(value.x - origin.x, value.y - origin.y, value.z - origin.z);
			}
		}

		public Transform GetChild(int _index)
		{
			return m_lstChild[_index];
		}

		// Finds a child by name, or a descendant by a path "child/grandchild"; inactive ones too.
		public Transform Find(string _path)
		{
			Transform found = this;
			foreach (string name in _path.Split('/', StringSplitOptions.RemoveEmptyEntries)) {
				found = found.m_lstChild.Find(child => child.gameObject.name == name);
				if (found == null) {
					return null;
				}
			}
			return found;
		}

		public void SetParent(Transform _parent)
		{
			if (parent != null) {
				parent.m_lstChild.Remove(this);
			}
			parent = _parent;
			if (parent != null) {
				parent.m_lstChild.Add(this);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}
	}
}
