// Stand-in for Unity's audio, camera, light, renderer, material, texture, animator and particle types: state only, nothing drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, maxDistance = 500;
        public bool loop, mute, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] bool playing;
        [NonSerialized] double end;
        /// <summary>
        /// Playback ends once scaled game time passes the clip length, so timeScale affects it and
        /// pitch doesn't. Unity's audio ignores timeScale and runs at a rate set by pitch.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.now < end);
        public void Play() { playing = clip != null; if (playing) end = Time.now + clip.length; }
        public void Stop() { playing = false; }
        internal override void OnEnabled() { if (playOnAwake && clip != null) Play(); }
        internal override void OnDisabled() { Stop(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, depth;
        public bool orthographic;
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineCore.components)
                    if (c is Camera k && k.on && !k.destroyed && !k.go.isAsset && k.go.tag == "MainCamera" && k.go.activeInHierarchy) return k;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
        public float intensity = 1, range = 10;
        public Color color = Color.white;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, whereas Unity returns null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        /// <summary>
        /// The property name is ignored and mainTexture is always replaced, whereas Unity changes
        /// mainTexture only through the main texture property.
        /// </summary>
        public void SetTexture(string prop, Texture t) { mainTexture = t; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public sealed class Sprite : Object { }

    public class Renderer : Component
    {
        bool on = true;
        [SerializeField] Material[] mats = new Material[0];
        [NonSerialized] bool instanced;
        public bool enabled { get { return on; } set { on = value; } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); instanced = false; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
        }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { Instance(); return (Material[])mats.Clone(); } set { sharedMaterials = value; instanced = true; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Avatar : Object { }
    public class Animator : Behaviour { public Avatar avatar; public float speed = 1; }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
    }

}
