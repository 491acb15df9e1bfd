// Stand-in for part of the Unity engine (UnityEngine), which cannot be had here: objects, game
// objects and their components (transform hierarchy, cameras, colliders, renderers, text meshes,
// textures and GUI styles), with only the members that the game's scripts, the other stand-ins and
// the player call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; } = "";
		internal bool destroyed;

		/// <summary>
		/// As in Unity, a destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b) =>
			(a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b ? this == b : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>
		/// Copies a game object with its children and components, named original + "(Clone)".
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a game object can be copied here: a component passed as original throws
			// InvalidCastException. Unity's Instantiate instead copies the component's game object
			// and returns the copied component.
			GameObject go = ((GameObject)original).Clone(null);
			go.name = original.name + "(Clone)";
			go.transform.position = position;
			go.transform.rotation = rotation;
			Engine.Awaken(go);
			return go;
		}

		/// <summary>
		/// The object goes at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!(obj is null)) Engine.destroyQueue.Add(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool activeSelfFlag = true;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true, typeof(Transform)) { }
		public GameObject(string name, params Type[] components) : this(name, true, components) { }

		internal GameObject(string name, bool inScene, params Type[] componentTypes)
		{
			this.name = name;
			Type t = componentTypes.FirstOrDefault(c => typeof(Transform).IsAssignableFrom(c)) ?? typeof(Transform);
			transform = (Transform)Attach((Component)Activator.CreateInstance(t));
			foreach (Type c in componentTypes.Where(c => !typeof(Transform).IsAssignableFrom(c)))
				Attach((Component)Activator.CreateInstance(c));
			if (inScene) Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelfFlag = value;
			if (value) Engine.Awaken(this);
		}

		/// <summary>
		/// The old form of activeSelf and SetActive.
		/// </summary>
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		/// <summary>
		/// Calls the method of that name on every script of the object, private ones included, with
		/// the value when the method takes one.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(script.GetType(), methodName);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				// Unity passes the value as it is. This stub converts it to the parameter type
				// with the invariant culture, so the text "3" reaches an int parameter as 3.
				object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
				Engine.Call(script, m, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Engine.Print("error: SendMessage " + methodName + " has no receiver");
		}

		static object Convert(object value, Type type) =>
			value == null || type.IsInstanceOfType(value) ? value
			: System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);

		/// <summary>
		/// Active objects only; a name with '/' is a path from a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (!name.Contains('/'))
				return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in Engine.objects.Where(o => !o.destroyed && o.transform.parent is null && o.name == parts[0]))
			{
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal GameObject Clone(Transform parent)
		{
			var go = new GameObject(name, true, transform.GetType()) { activeSelfFlag = activeSelfFlag };
			go.transform.CopyLocal(transform, parent);
			foreach (Component c in components.Where(c => !(c is Transform)))
				go.Attach(c.CloneFor(go));
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Clone(go.transform);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		internal virtual Component CloneFor(GameObject go)
		{
			// Fields are copied shallowly, so a field that refers to an object inside the copied
			// hierarchy still refers to the original's object. Unity's Instantiate redirects such
			// references to the copies.
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Transform : Component
	{
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value.Safe; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Transform GetChild(int index) => children[index];

		public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

		public Vector3 position
		{
			get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
			set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
			set => localRot = parentTransform is null ? value.Safe : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = pos;
				rotation = rot;
				localScl = value is null ? scale : Divide(scale, value.lossyScale);
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform is null ? q : parentTransform.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(parentTransform is null)) p = parentTransform.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.Self ? rotation * translation : translation;

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);

		internal void CopyLocal(Transform from, Transform newParent)
		{
			parentTransform = newParent;
			newParent?.children.Add(this);
			localPos = from.localPos;
			localRot = from.localRot;
			localScl = from.localScl;
		}

		internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
	}

	public class Behaviour : Component { }

	/// <summary>
	/// A script: the engine calls its Awake, Start, Update and OnGUI by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal override Component CloneFor(GameObject go)
		{
			var c = (MonoBehaviour)base.CloneFor(go);
			c.awoken = c.started = false;
			return c;
		}
	}

	/// <summary>
	/// Camera.main here picks an active object by its name, "Main Camera". Unity picks an enabled
	/// camera by the MainCamera tag, so a renamed camera is not found here and a tagged one with
	/// another name is not either.
	/// </summary>
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		public float aspect => rect.width * Screen.width / (rect.height * Screen.height);

		/// <summary>
		/// The active camera on the object named "Main Camera".
		/// </summary>
		public static Camera main => Engine.objects
			.Where(o => !o.destroyed && o.name == "Main Camera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360);

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(v.z);
			float nx = v.x / (h * aspect), ny = v.y / h;
			return new Vector3((rect.x + (nx + 1) / 2 * rect.width) * Screen.width,
				(rect.y + (ny + 1) / 2 * rect.height) * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float nx = (s.x / Screen.width - rect.x) / rect.width * 2 - 1;
			float ny = (s.y / Screen.height - rect.y) / rect.height * 2 - 1;
			float h = HalfHeight(s.z);
			return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, s.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane + 1));
			return new Ray(near, far - near);
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Distance along the ray to the box, in world space, or -1 when the ray misses it.
		/// </summary>
		internal float Hit(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float tmin = 0, tmax = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, cs = { center.x, center.y, center.z }, ss = { size.x, size.y, size.z };
			for (int i = 0; i < 3; i++)
			{
				float lo = cs[i] - ss[i] / 2, hi = cs[i] + ss[i] / 2;
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < lo || os[i] > hi) return -1;
					continue;
				}
				float t1 = (lo - os[i]) / ds[i], t2 = (hi - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return -1;
			}
			return tmin;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Unity's material getter hands out a copy for each renderer, with " (Instance)" added to
		/// the name. Here it is a plain settable Material whose name stays as set, and only a clone
		/// gets a separate copy.
		/// </summary>
		public Material material { get; set; } = new Material();
		internal override Component CloneFor(GameObject go)
		{
			var c = (Renderer)base.CloneFor(go);
			c.material = new Material { name = material.name, color = material.color };
			return c;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class Animator : Behaviour { }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}
}
