// Stand-in for the game engine's plain parts: no renderer, no sound device. Cameras, canvases,
// animators, audio, materials, particles, sprites and textures store their values; nothing is
// drawn or heard; a clip that starts playing prints its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>Every trigger set, oldest first.</summary>
        public List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float startedAt;

        /// <summary>A clip plays for its length (unscaled time) unless it loops or is stopped.</summary>
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.unscaledTime - startedAt < clip.length);

        /// <summary>Starts the clip and prints its name, so the example shows what plays.</summary>
        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
            if (clip != null) Console.WriteLine("[audio] " + clip.name);
        }
        public void Stop() => playing = false;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) ? (float)v : 0f;
        public void SetColor(string property, Color value) => properties[property] = value;
        public Color GetColor(string property) => properties.TryGetValue(property, out var v) ? (Color)v : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored and the sprite keeps only its texture, unlike Unity,
        /// where they set the sprite's area and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture ?? throw new ArgumentNullException(nameof(texture)) };
    }

    public static class Graphics
    {
        /// <summary>
        /// This does nothing, unlike Unity, which copies source into dest through the material's
        /// shader.
        /// </summary>
        public static void Blit(Texture source, Texture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class RectTransformUtility
    {
        /// <summary>No projection: a point on the screen canvas is its own screen point.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// This always succeeds and records any name, unlike Unity, which returns false for a
        /// parameter the mixer has not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UIElements
{
    public class VisualElement { }
}
