// Stand-in for Unity 4's built-in components and assets, headless: renderers, materials, textures with
// real pixels, sprites, text meshes, audio (Play prints the clip's name), rigidbodies without physics,
// the Animator with a controller the scene gives it, and the legacy Animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material own;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        /// <summary>
        /// The miplevel is ignored. Only the full-size pixels are kept, whatever mipmap flag the
        /// constructor got.
        /// </summary>
        public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            if (colors.Length != pixels.Length) throw new UnityException("SetPixels called with invalid number of pixels in the array");
            pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Does nothing here, because SetPixels has already changed the array that GetPixel reads.
        /// In Unity, Apply uploads the changes to the graphics card.
        /// </summary>
        public void Apply() { }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge in this stub. Unity clamps
            // or repeats them according to the texture's wrap mode.
            x = Math.Min(Math.Max(x, 0), width - 1);
            y = Math.Min(Math.Max(y, 0), height - 1);
            return pixels[y * width + x];
        }

        /// <summary>Samples between the four nearest pixels at normalised u, v, clamped at the edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = GetPixel(x0, y0) * (1 - fx) + GetPixel(x0 + 1, y0) * fx;
            Color top = GetPixel(x0, y0 + 1) * (1 - fx) + GetPixel(x0 + 1, y0 + 1) * fx;
            return bottom * (1 - fy) + top * fy;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public class AudioClip : Object
    {
        /// <summary>Host side: a clip is known by its name alone.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("♪ " + (clip == null ? name : clip.name) + (loop ? " (loop)" : string.Empty));
        }

        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;

        public RigidbodyConstraints constraints { get; set; }
    }

    /// <summary>Host side: what the editor's animator controller holds. Every trigger leads to its state;
    /// a clip length with an event name sends that event to the object each time the clip ends.</summary>
    public class AnimatorController
    {
        public string defaultState = string.Empty;
        public readonly Dictionary<int, string> transitions = new Dictionary<int, string>();
        public float clipLength;
        public string clipEvent;

        public AnimatorController On(string trigger, string state)
        {
            transitions[Animator.StringToHash(trigger)] = state;
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        int? state;
        float clipTime;

        public AnimatorController controller { get; set; } = new AnimatorController();

        /// <summary>Stable across runs: the FNV-1a hash of the name.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(int id)
        {
            if (controller.transitions.TryGetValue(id, out string target)) Play(StringToHash(target));
        }

        /// <summary>
        /// The layer and normalizedTime are ignored, so the state always starts at the beginning of
        /// its clip, with clipTime reset to 0.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0)
        {
            state = stateNameHash;
            clipTime = 0;
        }

        public void StopPlayback() { }

        /// <summary>
        /// Always false, because a trigger switches state at once, with none of Unity's blending
        /// between states.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { nameHash = state ?? StringToHash(controller.defaultState) };
        }

        internal override void EnabledChanged() { clipTime = 0; }

        internal override void Tick(float dt)
        {
            if (!enabled || controller.clipEvent == null) return;
            clipTime += dt;
            if (clipTime < controller.clipLength) return;
            clipTime = 0;
            gameObject.SendMessage(controller.clipEvent, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }

        public string name { get; internal set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public string playing { get; private set; }

        public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { clip = clip, name = newName }); }

        public bool Play(string animation)
        {
            if (!states.Any(s => s.name == animation)) return false;
            playing = animation;
            return true;
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }
}
