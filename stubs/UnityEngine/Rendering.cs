// Stand-in for UnityEngine (the Unity engine): what is drawn - Renderer, MeshRenderer, Shader, Material, Texture, Texture2D, TextAsset, ParticleSystem, colliders and Gizmos - as state only, nothing is drawn. Not the real engine.
using System;

namespace UnityEngine {
	public class Shader : Object {
		// The shader of that name; nothing is drawn here, so it is only its name.
		public static Shader Find(string name) {
			// Unity gives null for a shader name it does not know; this always returns a new
			// shader.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object {
		Texture m_MainTexture;

		// A material drawn with SHADER; nothing is drawn here, so it starts blank.
		public Material(Shader shader) {
		}

		internal Material(Material source) {
			m_MainTexture = source.m_MainTexture;
			name = source.name;
		}

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
	}

	public abstract class Renderer : Component {
		bool m_Enabled = true;
		Material m_SharedMaterial;
		[NonSerialized] bool m_OwnsMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial {
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_OwnsMaterial = false; }
		}

		// The renderer's own copy of its material, made on first use.
		public Material material {
			get {
				if (!m_OwnsMaterial && m_SharedMaterial != null) {
					Material copy = new Material(m_SharedMaterial);
					copy.name = m_SharedMaterial.name + " (Instance)";
					m_SharedMaterial = copy;
					m_OwnsMaterial = true;
				}
				return m_SharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Texture : Object {
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) {
			m_Width = width;
			m_Height = height;
		}
	}

	public class TextAsset : Object {
		string m_Text;

		public TextAsset() : this(string.Empty) { }

		public TextAsset(string text) {
			m_Text = text ?? string.Empty;
		}

		public string text { get { return m_Text; } }
	}

	public sealed class ParticleSystem : Component {
		bool m_EnableEmission = true;
		float m_EmissionRate = 10f;

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
	}

	public class Collider : Component {
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public sealed class BoxCollider : Collider { }

	// Editor drawing aids: nothing to draw on this player.
	public static class Gizmos {
		public static Color color { get; set; }

		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
