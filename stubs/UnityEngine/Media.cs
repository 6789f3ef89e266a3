// A stand-in for Unity's engine API: animation, sound, particles, cameras, lights, renderers and immediate-mode GUI.
// They keep what the scripts set and draw nothing; a sound plays for its clip's length and is listed in Host.Sounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    /// <summary>Keeps its parameters; a trigger stays set, and reads as true, once it has been set.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        /// <summary>
        /// Does nothing here; Unity switches the layer to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 1)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        float remaining;

        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        public bool isPlaying { get { return remaining > 0; } }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            Host.Sounds.Add(clip);
            remaining = loop ? float.PositiveInfinity : clip.length;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            Host.Sounds.Add(clip);
            remaining = Math.Max(remaining, clip.length);
        }

        public void Stop() { remaining = 0; }

        internal void Advance(float seconds) { remaining -= seconds; }
    }

    public sealed class AudioDistortionFilter : Behaviour
    {
        public float distortionLevel = 0.5f;
    }

    public sealed class ParticleSystem : Component
    {
        bool emitting = true;
        MinMaxCurve emissionRate = new MinMaxCurve { constantMax = 10 };

        public float duration = 5, startLifetime = 5;
        public bool isPlaying { get; private set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (Object o in Host.LiveObjects(typeof(Camera))) if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID, sortingOrder;

        /// <summary>
        /// Centred on the transform with the lossy scale as its size; Unity's bounds come from the
        /// sprite or mesh.
        /// </summary>
        public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX, flipY;
        public Sprite sprite;
    }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public sealed class Texture2D : Texture { }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values of its exposed parameters.</summary>
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Returns true for any name; Unity returns false when no exposed parameter has that
            // name.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }

    /// <summary>A mix of the sound, which is not rendered here: a transition changes nothing that the game reads.</summary>
    public sealed class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
