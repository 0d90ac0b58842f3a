/*
 * Stand-in for the game engine's built-in components and assets (not the engine itself): camera,
 * meshes, renderers, materials, textures, sprites, box colliders with Physics.SphereCast, a
 * particle system, audio, and WWW for the stats server, which can't be reached: a post logs its
 * URL and form fields and is done.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Component {
		// The first active camera.
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
	}

	public class Mesh : Object {
		public Bounds bounds;
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		[NonSerialized] bool ownMesh;

		// The filter's own copy of sharedMesh, made on first use.
		public Mesh mesh {
			get {
				if (!ownMesh) {
					sharedMesh = new Mesh { name = sharedMesh.name + " Instance", bounds = sharedMesh.bounds };
					ownMesh = true;
				}
				return sharedMesh;
			}
		}
	}

	public class Texture : Object {}
	public class Texture2D : Texture {}
	public class Sprite : Object {}

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		// The renderer's own copy of sharedMaterial, made on first use.
		public Material material {
			get {
				if (!ownMaterial) {
					Material m = sharedMaterial;
					sharedMaterial = new Material { name = m.name + " (Instance)", color = m.color, mainTexture = m.mainTexture };
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class Collider : Component {}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// Sweeps a sphere against the box colliders active in the scene and reports the nearest
		// hit; a box that the sphere overlaps at its start is not hit. Corners count as square.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			bool found = false;
			foreach (Component c in Engine.ActiveComponents()) {
				BoxCollider box = c as BoxCollider;
				if (box == null) continue;
				Transform t = box.transform;
				Quaternion toBox = Quaternion.Inverse(t.rotation);
				Vector3 o = toBox * (origin - t.TransformPoint(box.center));
				Vector3 d = toBox * direction.normalized;
				Vector3 half = Vector3.Scale(box.size, t.lossyScale) / 2;
				half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
				Vector3 inside = new Vector3(Mathf.Clamp(o.x, -half.x, half.x), Mathf.Clamp(o.y, -half.y, half.y), Mathf.Clamp(o.z, -half.z, half.z));
				if ((o - inside).magnitude < radius) continue;
				float enter = 0, exit = nearest;
				if (Slab(o.x, d.x, half.x + radius, ref enter, ref exit) &&
					Slab(o.y, d.y, half.y + radius, ref enter, ref exit) &&
					Slab(o.z, d.z, half.z + radius, ref enter, ref exit)) {
					nearest = enter;
					hitInfo.collider = box;
					found = true;
				}
			}
			return found;
		}

		static bool Slab(float origin, float dir, float half, ref float enter, ref float exit) {
			if (Math.Abs(dir) < 1e-6f) return Math.Abs(origin) <= half;
			float a = (-half - origin) / dir, b = (half - origin) / dir;
			enter = Math.Max(enter, Math.Min(a, b));
			exit = Math.Min(exit, Math.Max(a, b));
			return enter <= exit;
		}
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
		}

		public int maxParticles = 1000;
		public bool isPlaying = true;
		[NonSerialized] List<Particle> particles = new List<Particle>();

		public void Emit(int count) {
			for (int i = 0; i < count && particles.Count < maxParticles; i++) {
				particles.Add(new Particle { position = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(0f, 100f)) });
			}
		}

		public int GetParticles(Particle[] buffer) {
			int count = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, count);
			return count;
		}

		public void SetParticles(Particle[] buffer, int size) {
			particles = new List<Particle>(buffer);
			particles.RemoveRange(size, buffer.Length - size);
		}
	}

	public class AudioClip : Object {}

	// Plays nothing: each play, pause and one-shot logs a line.
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		[NonSerialized] bool playing, paused;

		public bool isPlaying { get { return playing; } }

		public void Play() {
			playing = true;
			paused = false;
			Debug.Log("Audio: play " + clip.name + (loop ? " (loop)" : ""));
		}
		public void Pause() {
			if (!playing) return;
			playing = false;
			paused = true;
			Debug.Log("Audio: pause " + clip.name);
		}
		public void UnPause() {
			if (!paused) return;
			playing = true;
			paused = false;
			Debug.Log("Audio: unpause " + clip.name);
		}
		public void PlayOneShot(AudioClip oneShot) {
			Debug.Log("Audio: one-shot " + oneShot.name);
		}
	}

	public class WWWForm {
		internal List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) { fields.Add(fieldName + "=" + value); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW {
		public bool isDone { get; private set; }

		public WWW(string url, WWWForm form) {
			Debug.Log("WWW: post " + url + " " + string.Join("&", form.fields));
			isDone = true;
		}
	}
}
