// Stand-in for the Unity engine's built-in components: audio (each sound or mixer change is one printed
// line), animator with clip events, sprites, camera, canvas, and a small 2D physics of boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + (clip ? clip.name : "(none)")); }
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Vector2 size = new Vector2(1, 1);
		public int sortingOrder;
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	/// <summary>A trigger plays the clip the host gave it; the clip's events are sent with SendMessage.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		/// <summary>Set by the host: the clip each trigger plays.</summary>
		public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string lastTrigger;
		AnimationClip playing;
		float clipTime;
		int nextEvent;

		/// <summary>For the host's view: the last trigger and the bools that are set.</summary>
		public string State { get { return string.Join(" ", new[] { lastTrigger }.Concat(bools.Where(b => b.Value).Select(b => b.Key)).Where(s => s != null)); } }

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			if (!clips.TryGetValue(name, out playing)) return;
			clipTime = 0;
			nextEvent = 0;
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		internal void Advance()
		{
			AnimationClip clip = playing;
			if (clip == null) return;
			clipTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			while (playing == clip && nextEvent < clip.events.Count && clip.events[nextEvent].time <= clipTime + 1e-4f && gameObject.activeInHierarchy)
			{
				AnimationEvent e = clip.events[nextEvent++];
				gameObject.SendMessage(e.functionName, e.intParameter);
			}
			if (playing == clip && clipTime >= clip.length) playing = null;
		}
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public RigidbodyType2D bodyType;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal Vector2 Center { get { return (Vector2)transform.position + offset; } }
		internal float Bottom { get { return Center.y - size.y / 2; } }
		internal float Top { get { return Center.y + size.y / 2; } }
		internal bool OverlapsX(BoxCollider2D other) { return Math.Abs(Center.x - other.Center.x) < (size.x + other.size.x) / 2; }
		internal bool Overlaps(BoxCollider2D other) { return OverlapsX(other) && Math.Abs(Center.y - other.Center.y) < (size.y + other.size.y) / 2; }
		internal float DistanceTo(Vector2 point)
		{
			float dx = Math.Max(Math.Abs(point.x - Center.x) - size.x / 2, 0), dy = Math.Max(Math.Abs(point.y - Center.y) - size.y / 2, 0);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}

	/// <summary>Bodies move and fall, a dynamic solid box lands on top of another solid box, and a trigger
	/// box that starts to overlap another (one of them on a moving body) sends OnTriggerEnter2D to both.</summary>
	public static class Physics2D
	{
		const float gravity = -9.81f;
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		static List<BoxCollider2D> Boxes() { return EngineHost.components.OfType<BoxCollider2D>().Where(EngineHost.Live).ToList(); }

		static bool Moves(BoxCollider2D box)
		{
			var body = box.GetComponent<Rigidbody2D>();
			return body && body.bodyType != RigidbodyType2D.Static;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return Boxes().FirstOrDefault(b => (layerMask & (1 << b.gameObject.layer)) != 0 && b.DistanceTo(point) <= radius);
		}

		internal static void Step(float dt)
		{
			List<BoxCollider2D> boxes = Boxes();
			foreach (Rigidbody2D body in EngineHost.components.OfType<Rigidbody2D>().Where(b => b.bodyType != RigidbodyType2D.Static && !b.destroyed && b.gameObject.activeInHierarchy).ToList())
			{
				BoxCollider2D box = boxes.FirstOrDefault(b => b.gameObject == body.gameObject);
				float bottom = box ? box.Bottom : 0;
				if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity.y += gravity * body.gravityScale * dt;
				body.transform.position += (Vector3)(body.velocity * dt);
				if (body.bodyType != RigidbodyType2D.Dynamic || !box || box.isTrigger || body.velocity.y > 0) continue;
				foreach (BoxCollider2D ground in boxes.Where(g => g.gameObject != body.gameObject && !g.isTrigger))
				{
					if (bottom >= ground.Top - 0.05f && box.Bottom < ground.Top && box.OverlapsX(ground))
					{
						body.transform.position += new Vector3(0, ground.Top - box.Bottom, 0);
						body.velocity.y = 0;
					}
				}
			}
			var moving = new HashSet<BoxCollider2D>(boxes.Where(Moves));
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && (moving.Contains(a) || moving.Contains(b)) && a.gameObject != b.gameObject && a.Overlaps(b))
						now.Add((a, b));
				}
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
			{
				if (a) a.gameObject.SendMessage("OnTriggerEnter2D", b);
				if (b) b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			touching = now;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		public bool SetFloat(string name, float value)
		{
			Console.WriteLine("mixer: " + name + " = " + value);
			return true;
		}
	}
}
