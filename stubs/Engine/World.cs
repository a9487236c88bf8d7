// Plain stand-in for Unity's rendering, animation, physics and audio components (not Unity): no picture
// or sound is made; materials, animator states, rigidbodies, box collisions and the audio spectrum keep
// the state the scripts read and write.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Shader : Object {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object {
        public Shader shader;
        public int renderQueue = 2000;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
        public Material(Material source) {
            name = source.name; shader = source.shader; renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales); offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0f; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color v) ? v : Color.white; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture v) ? v : null; }
        public void SetTextureScale(string property, Vector2 value) { scales[property] = value; }
        public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : Vector2.one; }
        public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture {
        public readonly int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object { }
    public class Font : Object { }
    public class Mesh : Object { }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    /// <summary>Unity's rule: reading material (or materials) gives this renderer its own copy of the shared one on first use.</summary>
    public class Renderer : Component {
        Material[] shared = new Material[1];
        bool[] own = new bool[1];
        public bool enabled = true;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        public Material sharedMaterial { get { return shared[0]; } set { sharedMaterials = new[] { value }; } }
        public Material[] sharedMaterials {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); own = new bool[value.Length]; }
        }
        public Material material { get { return materials[0]; } set { shared[0] = value; own[0] = true; } }
        public Material[] materials {
            get {
                for (int i = 0; i < shared.Length; i++)
                    if (!own[i] && shared[i] != null) { shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" }; own[i] = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); own = Enumerable.Repeat(true, value.Length).ToArray(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer {
        readonly List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.forward };
        public float startWidth = 1f, endWidth = 1f;
        public Gradient colorGradient = new Gradient();
        public int positionCount {
            get { return positions.Count; }
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public struct AnimatorStateInfo {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Play and CrossFade make the named state current at once.</summary>
    public class Animator : Behaviour {
        string state = string.Empty;
        public float speed = 1f;
        public void Play(string stateName) { state = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public float mass = 1f;
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public class Collider : Component {
        public bool enabled = true;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal bool Overlaps(BoxCollider other) {
            Vector3 a = transform.position + Vector3.Scale(transform.lossyScale, center), b = other.transform.position + Vector3.Scale(other.transform.lossyScale, other.center);
            Vector3 sa = Vector3.Scale(transform.lossyScale, size), sb = Vector3.Scale(other.transform.lossyScale, other.size);
            return Mathf.Abs(a.x - b.x) * 2 < Mathf.Abs(sa.x) + Mathf.Abs(sb.x)
                && Mathf.Abs(a.y - b.y) * 2 < Mathf.Abs(sa.y) + Mathf.Abs(sb.y)
                && Mathf.Abs(a.z - b.z) * 2 < Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
        }
    }

    public class Collision {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>Plain physics: bodies move by their velocity; box colliders that start to overlap, one with a Rigidbody, get OnCollisionEnter.</summary>
    public static class Physics {
        static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Clear() { touching.Clear(); }

        internal static void Step() {
            List<Component> live = Engine.AllComponents(Engine.sceneObjects.Where(g => g.activeInHierarchy)).ToList();
            foreach (Rigidbody body in live.OfType<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
            List<BoxCollider> boxes = live.OfType<BoxCollider>().Where(b => b.enabled).ToList();
            touching.RemoveWhere(pair => pair.Item1 == null || pair.Item2 == null || !pair.Item1.Overlaps(pair.Item2));
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++) {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (touching.Contains((a, b)) || !a.Overlaps(b)) continue;
                    touching.Add((a, b));
                    Collide(a, b);
                    Collide(b, a);
                }
        }

        static void Collide(Collider self, Collider other) {
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Engine.Send(mb, "OnCollisionEnter", new Collision { collider = other });
        }
    }

    public enum FFTWindow { Rectangular }

    public class AudioClip : Object {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public bool SetData(float[] samplesData, int offsetSamples) {
            Array.Copy(samplesData, 0, data, offsetSamples * channels, Math.Min(samplesData.Length, data.Length - offsetSamples * channels));
            return true;
        }
        internal float Sample(int index, int channel) { return index >= 0 && index < samples ? data[index * channels + Math.Min(channel, channels - 1)] : 0f; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        float startedAt = -1f;
        public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); } }
        public void Play() { startedAt = Time.time; }
        internal int Position { get { return (int)((Time.time - startedAt) * clip.frequency); } }
    }

    public class AudioListener : Behaviour {
        /// <summary>The magnitude spectrum (a plain DFT over twice samples.Length samples) of what the playing sources play now.</summary>
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
            int n = samples.Length, m = n * 2;
            double[] signal = new double[m];
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isActiveAndEnabled && s.isPlaying)) {
                int start = source.Position;
                for (int i = 0; i < m; i++) {
                    int index = start + i;
                    if (source.loop) index %= source.clip.samples;
                    signal[i] += source.clip.Sample(index, channel);
                }
            }
            for (int k = 0; k < n; k++) {
                double re = 0, im = 0;
                for (int i = 0; i < m; i++) { double angle = 2 * Math.PI * k * i / m; re += signal[i] * Math.Cos(angle); im -= signal[i] * Math.Sin(angle); }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }
    }
}

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
