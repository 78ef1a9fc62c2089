// Stand-in for the engine's sound and pictures, kept as plain state: nothing is heard or drawn.
// Clips, sources, renderers, materials, sprites and particle systems (play state, no particles).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>Plays nothing; isPlaying holds from Play until the clip's length in unscaled time has passed, or while looping.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public int priority = 128;
		public bool loop, playOnAwake = true;
		bool playing;
		float startedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup < startedAt + clip.length);

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() => playing = false;
	}

	public class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material { name = "Default" };
		Material own;

		/// <summary>The renderer's own copy of its shared material, made at first use.</summary>
		public Material material
		{
			get
			{
				if (own == null)
					own = new Material { name = sharedMaterial.name + " (Instance)", mainTextureScale = sharedMaterial.mainTextureScale, mainTextureOffset = sharedMaterial.mainTextureOffset };
				return own;
			}
			set => own = value;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Vector2 size = Vector2.one;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> positions = new List<Vector3>();

		public int positionCount
		{
			get => positions.Count;
			set
			{
				while (positions.Count < value) positions.Add(Vector3.zero);
				if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
			}
		}

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class TrailRenderer : Renderer
	{
		public Gradient colorGradient = new Gradient();
	}

	/// <summary>Keeps its play state and the time it has been stepped; it holds no particles.</summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
		}

		public struct MainModule
		{
			public float gravityModifierMultiplier;
		}

		public MainModule main = new MainModule { gravityModifierMultiplier = 1 };
		public bool isPlaying;
		public float time;
		public int particleCount => 0;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() => time = 0;
		public bool IsAlive() => isPlaying;
		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep = false)
		{
			if (restart) time = 0;
			time += t;
			isPlaying = true;
		}
	}
}
