// Stand-in for the Unity engine's built-in components: 2D box physics, input, camera, renderers
// and the UI pieces that the scripts use. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);

		internal Bounds box(Vector3 at) {
			Vector3 s = transform.lossyScale;
			s = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 1f);
			return new Bounds(at + new Vector3(offset.x * s.x, offset.y * s.y, 0f), new Vector3(size.x * s.x, size.y * s.y, 0f));
		}
	}

	public class Collision2D {
		public GameObject gameObject;
		public Transform transform;
		public Collider2D collider;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		internal Vector2? target;
		internal bool grounded;
		internal List<Collider2D> contacts = new List<Collider2D>(), inside = new List<Collider2D>();

		public Vector2 position {
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public void MovePosition(Vector2 position) => target = position;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		const float touch = 0.005f, friction = 40f;

		/// <summary>One physics step: gravity, motion, pushing bodies out of solid boxes, and the contact messages.</summary>
		internal static void step(float dt) {
			List<BoxCollider2D> boxes = Engine.objects.Where(g => g.live).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.on).ToList();
			foreach (Rigidbody2D body in Engine.objects.Where(g => g.live).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList()) {
				Vector2 from = body.position;
				Vector2? target = body.target;
				body.target = null;
				if (target != null) body.position = target.Value;
				if (body.isKinematic) continue;
				if (target == null) {
					body.velocity += gravity * (body.gravityScale * dt);
					body.position = from + body.velocity * dt;
				}
				BoxCollider2D own = body.GetComponent<BoxCollider2D>();
				Bounds before = own.box(from);
				var contacts = new List<Collider2D>();
				var inside = new List<Collider2D>();
				bool grounded = false;
				foreach (BoxCollider2D other in boxes) {
					if (other.gameObject == body.gameObject) continue;
					Bounds a = own.box(body.position), b = other.box(other.transform.position);
					float ox = System.Math.Min(a.max.x, b.max.x) - System.Math.Max(a.min.x, b.min.x);
					float oy = System.Math.Min(a.max.y, b.max.y) - System.Math.Max(a.min.y, b.min.y);
					if (other.isTrigger) {
						if (ox > 0f && oy > 0f) inside.Add(other);
						continue;
					}
					if (ox < -touch || oy < -touch) continue;
					contacts.Add(other);
					Vector2 v = body.velocity;
					if (before.min.y >= b.max.y - touch) {
						grounded = true;
						if (oy > 0f) body.position += new Vector2(0f, oy);
						if (v.y < 0f) body.velocity = new Vector2(v.x, 0f);
					} else if (before.max.y <= b.min.y + touch) {
						if (oy > 0f) body.position -= new Vector2(0f, oy);
						if (v.y > 0f) body.velocity = new Vector2(v.x, 0f);
					} else {
						if (ox > 0f) body.position += new Vector2(before.center.x < b.center.x ? -ox : ox, 0f);
						body.velocity = new Vector2(0f, v.y);
					}
				}
				if (grounded && body.grounded) {
					float vx = body.velocity.x, slow = friction * dt;
					body.velocity = new Vector2(System.Math.Abs(vx) <= slow ? 0f : vx - System.Math.Sign(vx) * slow, body.velocity.y);
				}
				body.grounded = grounded;
				List<Collider2D> oldContacts = body.contacts, oldInside = body.inside;
				body.contacts = contacts;
				body.inside = inside;
				foreach (Collider2D c in contacts.Except(oldContacts)) {
					var collision = new Collision2D { gameObject = c.gameObject, transform = c.transform, collider = c };
					Engine.walkOwn(body.gameObject, m => Engine.send(m, "OnCollisionEnter2D", collision));
				}
				foreach (Collider2D c in inside.Except(oldInside)) {
					Engine.walkOwn(c.gameObject, m => Engine.send(m, "OnTriggerEnter2D", own));
				}
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public TouchPhase phase;
	}

	/// <summary>One finger (touch 0, also seen as mouse button 0). The host calls press and release.</summary>
	public static class Input {
		static TouchPhase? finger;

		public static void press() => finger = TouchPhase.Began;
		public static void release() => finger = TouchPhase.Ended;

		internal static void endFrame() {
			finger = finger == TouchPhase.Began || finger == TouchPhase.Stationary ? TouchPhase.Stationary : (TouchPhase?)null;
		}

		public static int touchCount => finger == null ? 0 : 1;
		public static Touch[] touches => finger == null ? new Touch[0] : new[] { GetTouch(0) };
		public static Touch GetTouch(int index) => new Touch { fingerId = 0, phase = finger.Value };
		public static bool GetMouseButtonDown(int button) => finger == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => finger == TouchPhase.Ended;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.on);

		float height => orthographicSize * 2f;
		float width => height * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * width, c.y + (p.y / Screen.height - 0.5f) * height, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / width + 0.5f) * Screen.width, ((p.y - c.y) / height + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public class Sprite : Object {
		public Vector2 size = new Vector2(1f, 1f);
		public Sprite(string name) { this.name = name; }
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;

		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector2 size = sprite == null ? Vector2.zero : sprite.size;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0f));
			}
		}
	}

	public class LineRenderer : Behaviour {
		public Vector3[] positions = new Vector3[0];
		public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Animator : Behaviour {
		public float speed = 1f;
		public string state;
		internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public void Play(string stateName) => state = stateName;
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
	}

	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public float fillAmount = 1f;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public static EventSystem current;
		public bool pointerOverUI;
		public EventSystem() { current = this; }
		public bool IsPointerOverGameObject(int pointerId = -1) => pointerOverUI;
	}

	public class EventTrigger : Behaviour { }
}
