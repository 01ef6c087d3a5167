// Stand-in for the engine (UnityEngine): parts that only hold values (animator, audio, particles,
// lights, renderers, camera, canvas, textures and sprites), the on-screen keyboard and Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, int> plays = new Dictionary<string, int>();
        public float speed = 1;
        /// <summary>The name of the state last played (null when it was played by hash).</summary>
        public string state { get; private set; }
        int stateHash;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        /// <summary>
        /// The layer and normalizedTime are ignored: only the state name and its hash are kept, and
        /// nothing plays over time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateHash = StringToHash(stateName); }
        public void Play(int hash) { state = null; stateHash = hash; }
        /// <summary>
        /// The layer is ignored, and fullPathHash is the hash of the bare state name; in Unity it
        /// hashes the full path, with the layer name in front of the state name.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { fullPathHash = stateHash };

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// Host: the animation that a trigger starts calls this method on the animator's object (an
        /// animation event), delaySeconds after the trigger (0: at once). The trigger "" is the
        /// animation the animator starts with when its object becomes active.
        /// </summary>
        public void OnTrigger(string trigger, string method, float delaySeconds = 0) => events.Add(new[] { trigger, method, delaySeconds.ToString(CultureInfo.InvariantCulture) });
        public List<string[]> events = new List<string[]>();

        public void SetTrigger(string name)
        {
            // The trigger stays true until ResetTrigger, since no transition consumes it; in Unity
            // a transition that fires clears it.
            parameters[name] = true;
            Fire(name);
        }

        internal void Fire(string name)
        {
            int play = plays[name] = plays.GetValueOrDefault(name) + 1;
            foreach (string[] e in events.Where(e => e[0] == name).ToList())
            {
                float delay = float.Parse(e[2], CultureInfo.InvariantCulture);
                if (delay <= 0) gameObject.SendMessage(e[1]);
                else EngineHost.After(delay, () => { if (!destroyed && isActiveAndEnabled && plays[name] == play) gameObject.SendMessage(e[1]); });
            }
        }

        public void ResetTrigger(string name) => parameters[name] = false;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float pitch = 1, volume = 1;
        bool playing;
        float startedAt, pausedAt;

        public float time
        {
            get => clip == null ? 0 : playing ? (Time.realtimeSinceStartup - startedAt) % Math.Max(clip.length, 1e-6f) : pausedAt;
            set { pausedAt = value; startedAt = Time.realtimeSinceStartup - value; }
        }

        public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
        public void Play() { startedAt = Time.realtimeSinceStartup - (playing ? 0 : pausedAt); pausedAt = 0; playing = true; }
        public void Stop() { playing = false; pausedAt = 0; }
        public void Pause() { if (playing) pausedAt = time; playing = false; }
        /// <summary>
        /// Empty: the clip is not played and isPlaying does not change, while Unity plays the clip
        /// once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void Emit(int count) => emitted += count;
        /// <summary>
        /// The Simulate overloads do nothing, whereas Unity advances the particle system by t
        /// seconds.
        /// </summary>
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
        public Texture cookie;
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Bounds bounds { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)) };
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    /// <summary>Holds real pixels, bottom row first as in the engine.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = Math.Max(width, 1);
            this.height = Math.Max(height, 1);
            pixels = new Color[this.width * this.height];
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[Math.Max(blockWidth, 0) * Math.Max(blockHeight, 0)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Empty: pixels are read straight from the array, so nothing has to be uploaded as in
        /// Unity.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads the screen, which holds the background colour of the camera that rendered last.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Camera.screenColor);
        }

        byte[] Bytes()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int k = (y * width + x) * 4;
                    data[k] = To8(c.r); data[k + 1] = To8(c.g); data[k + 2] = To8(c.b); data[k + 3] = To8(c.a);
                }
            return data;
        }

        static byte To8(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255);

        public byte[] EncodeToPNG()
        {
            using MemoryStream ms = new MemoryStream();
            new ImageWriter().WritePng(Bytes(), width, height, ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality)
        {
            using MemoryStream ms = new MemoryStream();
            new ImageWriter().WriteJpg(Bytes(), width, height, ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        internal static Color screenColor = Color.black;
        public float orthographicSize = 5;
        public bool orthographic = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;

        public static Camera main =>
            EngineHost.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Draws nothing; the screen takes the background colour.</summary>
        public void Render() { if (clearFlags == CameraClearFlags.SolidColor) screenColor = backgroundColor; }

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Maps as an unrotated orthographic camera whatever orthographic holds, with depth added
        /// straight to z; Unity uses the camera's full projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable }

    /// <summary>The on-screen keyboard. No device: the host or a test answers it with Submit.</summary>
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard last { get; private set; }
        public string text { get; set; }
        public bool done { get; private set; }

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
        {
            this.text = text;
            last = this;
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert) =>
            new TouchScreenKeyboard(text, type, autocorrection, multiline, secure, alert, "");

        public static void Submit(string typed) { if (last != null) { last.text = typed; last.done = true; } }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.LocalPlatform();
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string userName { get; } }
    public interface ILocalUser : IUserProfile { bool authenticated { get; } }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }

    /// <summary>The platform before any service is activated: nobody signed in.</summary>
    class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string userName => "";
        public void ShowAchievementsUI() => Debug.Log("ShowAchievementsUI: not signed in");
    }
}
