// Stand-in for the Unity engine's built-in components and assets that the project uses: Camera,
// textures, materials and renderers, Animator with its clips, audio and particles. There is no
// renderer, sound device or particle system behind them: they keep the state that the scripts and
// the host read, with Unity's rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Draws nothing: a render leaves the target texture blank.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary>
        /// The enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Scene.objects)
                {
                    Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        internal readonly int width;
        internal readonly int height;
        internal readonly byte[] pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
        }

        /// <summary>
        /// Copies the active render texture's pixels; with none active the screen is read, and it
        /// is blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int row = 0; row < (int)source.height; row++)
            {
                for (int column = 0; column < (int)source.width; column++)
                {
                    for (int channel = 0; channel < 3; channel++)
                    {
                        int sourceX = (int)source.x + column, sourceY = (int)source.y + row;
                        pixels[((destY + row) * width + destX + column) * 3 + channel] = from == null ? (byte)0 : from.pixels[(sourceY * from.width + sourceX) * 3 + channel];
                    }
                }
            }
        }

        /// <summary>
        /// A PNG file of the texture: 8-bit RGB, unfiltered rows.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            MemoryStream header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            MemoryStream data = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (int row = 0; row < height; row++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, row * width * 3, width * 3);
                }
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static void Chunk(Stream png, string type, byte[] content)
        {
            byte[] typed = new byte[4 + content.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            content.CopyTo(typed, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            png.Write(BigEndian(content.Length));
            png.Write(typed);
            png.Write(BigEndian((int)~crc));
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private Material shared;
        private bool ownsInstance;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsInstance = false;
            }
        }

        /// <summary>
        /// The renderer's own copy, made on first read and named "&lt;name&gt; (Instance)";
        /// setting it stores the given material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownsInstance && shared != null)
                {
                    shared = new Material { name = shared.name + " (Instance)" };
                    ownsInstance = true;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// Host-only constructor: a clip of the given length whose events call methods by name.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events;
        }

        public float length { get; }
        public AnimationEvent[] events { get; }
    }

    /// <summary>
    /// Host-only constructor: the clips that SetTrigger starts by name.
    /// </summary>
    public sealed class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips;
        }

        public AnimationClip[] animationClips { get; }
    }

    /// <summary>
    /// A trigger with a clip of the same name starts that clip in place of the current one; as
    /// frames pass the clip's events are sent to the object's scripts.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private AnimationClip playing;
        private float clipTime;
        private int starts;

        public void SetTrigger(string name)
        {
            AnimationClip clip = runtimeAnimatorController == null ? null : Array.Find(runtimeAnimatorController.animationClips, c => c.name == name);
            if (clip != null)
            {
                playing = clip;
                clipTime = 0f;
                starts++;
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        internal void Advance(float seconds)
        {
            if (playing == null)
            {
                return;
            }
            AnimationClip clip = playing;
            int start = starts;
            float from = clipTime;
            clipTime += seconds;
            foreach (AnimationEvent animationEvent in clip.events)
            {
                if (animationEvent.time > from && animationEvent.time <= clipTime)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                    if (starts != start)
                    {
                        return;
                    }
                }
            }
            if (clipTime >= clip.length)
            {
                playing = null;
            }
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>
    /// No sound device: it remembers the last one-shot it was asked to play, for the host.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public bool mute;

        public AudioClip LastOneShot { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            LastOneShot = clip;
        }

        public void Stop()
        {
            LastOneShot = null;
        }
    }

    /// <summary>
    /// No particles are drawn.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
