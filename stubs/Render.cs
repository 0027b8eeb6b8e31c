// Stand-in for the Unity engine (4.x API): render data, text, sprites, the animator, audio and
// particles. Nothing is drawn or played: what a person would hear prints one line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        internal Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool own_material;

        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!own_material) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); own_material = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own_material = true; }
        }

        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.mesh != null) return filter.mesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }

        /// <summary>World bounds: the mesh's, the sprite's size or a unit box, through the transform.</summary>
        public Bounds bounds { get { return Bounds.Transformed(transform, LocalBounds()); } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Sprite : Object
    {
        internal Vector2 size;
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds()
        {
            return sprite == null ? new Bounds() : new Bounds(Vector3.zero, new Vector3(sprite.size.x, sprite.size.y, 0f));
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals;
        public Vector2[] uv;
        public Color[] colors;
        public int subMeshCount = 1;
        public Bounds bounds;
        int[] triangles = new int[0];

        public int vertexCount { get { return vertices.Length; } }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = null; uv = null; colors = null; triangles = new int[0];
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            foreach (int i in triangles)
                if (i < 0 || i >= vertices.Length) throw new ArgumentException("Mesh.SetTriangles: triangles refer to out of bounds vertices.");
            this.triangles = triangles;
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            bounds.SetMinMax(lo, hi);
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// The value is only stored and no animation state changes, as it would in Unity's
        /// Animator.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;

        /// <summary>
        /// Only a line naming the clip is printed; volume and mute are ignored here, as are the
        /// position and volume in PlayClipAtPoint, where Unity plays the sound.
        /// </summary>
        public void Play() { Player.Print("music: " + (clip == null ? "none" : clip.name)); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            Player.Print("sound: " + (clip == null ? "none" : clip.name));
        }
    }

    public sealed class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        /// <summary>
        /// Emit only counts: no particle is made or ever dies, so particleCount only grows, where
        /// Unity's falls as particles expire.
        /// </summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { particleCount++; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GUILayout
    {
        public static void BeginVertical() { }
        public static void EndVertical() { }
    }
}
