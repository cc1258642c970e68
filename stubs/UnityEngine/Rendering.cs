// Stand-in for the Unity engine's rendering and audio: cameras, renderers, materials, textures,
// sprites and gizmos draw nothing here; audio sources keep their play state against the clip length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => Stubs.Engine.SceneObjects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader carrying the requested name, even for a name no shader has.
		/// Unity's Shader.Find gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Texture : Object
	{
		public float mipMapBias;
	}

	public class RenderTexture : Texture { }
	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; properties = new Dictionary<string, object>(source.properties); }

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string property, Color value) => properties[property] = value;
		public Color GetColor(string property) => properties.TryGetValue(property, out object v) ? (Color)v : Color.white;
		public void SetFloat(string property, float value) => properties[property] = value;
		public float GetFloat(string property) => properties.TryGetValue(property, out object v) ? (float)v : 0f;
		public void SetVector(string property, Vector4 value) => properties[property] = value;
		public Vector4 GetVector(string property) => properties.TryGetValue(property, out object v) ? (Vector4)v : default;
	}

	public class Renderer : Behaviour
	{
		public Material[] materials = { new Material((Shader)null) };
		public Material material { get => materials[0]; set => materials[0] = value; }
		/// <summary>Nothing is drawn here, so nothing is seen by a camera.</summary>
		public bool isVisible => false;
		internal override void OnCloned() => materials = materials.Select(m => new Material(m)).ToArray();
	}

	public class MeshRenderer : Renderer { }

	public static class Graphics
	{
		/// <summary>
		/// Both Blit overloads do nothing here, so dest keeps its contents. In Unity, Blit copies
		/// source into dest, through the material's shader in the overload that takes one.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float startedAt = float.NaN;
		float playLength;

		/// <summary>True from the start until the clip's length has played.</summary>
		public bool isPlaying => !float.IsNaN(startedAt) && Time.unscaledTime >= startedAt && Time.unscaledTime < startedAt + playLength;

		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay)
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (clip == null) return;
			startedAt = Time.unscaledTime + delay;
			playLength = clip.length;
		}
		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null || !isActiveAndEnabled) return;
			startedAt = Time.unscaledTime;
			playLength = oneShot.length;
		}
		public void Stop() => startedAt = float.NaN;
	}
}
