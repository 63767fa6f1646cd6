// A plain stand-in for the Unity engine: bodies, camera, sound, particles, rendering and UI text, with no
// physics solver, renderer or sound device behind them.
namespace UnityEngine
{
	public enum ForceMode { Force }

	/// <summary>Mass 1; the frame loop moves a non-kinematic body by its velocity.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		private bool kinematic;

		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; if (value) velocity = new Vector3(); }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += force * Engine.step;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Transform transform;

		public Collision(GameObject other)
		{
			gameObject = other;
			collider = other.GetComponent<Collider>();
			transform = other.transform;
		}
	}

	/// <summary>A screen point (x, y) maps to a ray from the camera's position moved by (x, y) along its forward.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				GameObject go = Engine.objects.Find(o => o.activeSelf && o.tag == "MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = transform.position + new Vector3(position.x, position.y, 0), direction = transform.forward };
		}
	}

	/// <summary>A placeholder clip: a name and a length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length = 1;
	}

	/// <summary>Records what it plays; a clip plays for its length in real time, or until stopped when looping.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioClip lastPlayed;
		public float volume = 1;
		public bool loop;
		private float playingUntil = -1;

		public bool isPlaying { get { return Time.realtimeSinceStartup < playingUntil; } }

		public void Play()
		{
			lastPlayed = clip;
			playingUntil = clip == null ? -1 : loop ? float.MaxValue : Time.realtimeSinceStartup + clip.length;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			lastPlayed = oneShot;
		}

		public void Stop()
		{
			playingUntil = -1;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public int particleCount;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public void SetColor(string propertyName, Color value)
		{
			color = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Animator : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Material material = new Material();
	}
}
