// Plain stand-in for UnityEngine (Unity cannot be had here): textures, materials, renderers, meshes, projectors and particle state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] px;
        readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            px = new Color[width * height];
        }

        static int Wrap(int i, int n) => ((i % n) + n) % n;

        public void SetPixel(int x, int y, Color c) => px[Wrap(y, height) * width + Wrap(x, width)] = c;
        public Color GetPixel(int x, int y) => px[Wrap(y, height) * width + Wrap(x, width)];

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)System.MathF.Floor(x), y0 = (int)System.MathF.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Mix(a, b, fy);
        }

        static Color Mix(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new();
        readonly Dictionary<string, Color> colors = new();
        readonly Dictionary<string, Texture> textures = new();
        public int renderQueue = 2000;

        public Material() { }

        public Material(Material source)
        {
            floats = new(source.floats);
            colors = new(source.colors);
            textures = new(source.textures);
            renderQueue = source.renderQueue;
            name = source.name;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => textures[name] = value;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
        /// <summary>
        /// bounds is a plain field here that is set by hand and never derived; in Unity,
        /// Renderer.bounds is read-only and computed from the mesh.
        /// </summary>
        public Bounds bounds;

        internal override void OnCloned()
        {
            base.OnCloned();
            if (material != null) material = new Material(material);
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set => verts = (Vector3[])value.Clone();
        }
    }

    public class Projector : Behaviour
    {
        public Material material;
        public float orthographicSize = 10f;
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public float maxEmission, minEmission;
        public Vector3 worldVelocity;
        /// <summary>
        /// Does nothing here, whereas Unity's legacy ParticleEmitter.ClearParticles removes all
        /// live particles.
        /// </summary>
        public void ClearParticles() { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }
}
