// Stand-in for UnityEngine (engine): built-in components that only keep state (Camera, Canvas, CanvasGroup, AudioSource, Animator, renderers, 2D physics).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = Color.black;
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// The whole screen size is given here; Unity's value is the size of the camera's viewport
        /// rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The camera tagged MainCamera, else the first enabled camera in the scene.
        public static Camera main
        {
            // Unity returns null when no enabled camera is tagged MainCamera; falling back to the
            // first enabled camera is this stub's own.
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        // Nothing is rendered: screen and world coordinates are the same.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.m_GO.FindComponent(typeof(Canvas)) is Canvas c) root = c;
                return root;
            }
        }

        public static event Action willRenderCanvases;
        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The delay is ignored in this stub and PlayDelayed does the same: isPlaying turns true at
        /// once, where Unity starts the sound only after the delay.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        /// <summary>
        /// PlayOneShot has an empty body in this stub, so nothing plays and isPlaying is untouched;
        /// Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // State only: parameters and the last state played.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public string CurrentState { get; private set; } = "";

        /// <summary>
        /// Unity's hash is the same on every run; string.GetHashCode in modern .NET can differ
        /// between processes, so these values hold only within one run.
        /// </summary>
        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Rebind() { m_Params.Clear(); m_Triggers.Clear(); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; }
        /// <summary>
        /// Here sharedMaterial and material are one value; Unity's material getter hands back a
        /// per-renderer copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        /// <summary>
        /// Unity means seen by some camera; here it only means enabled on an active object.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    // The project's sorting layers (its Tags and Layers settings) by id, back to front; only Default (id 0)
    // unless a scene adds more. A layer's value is its place counted from Default, as Unity's.
    public struct SortingLayer
    {
        public static readonly List<int> Ids = new List<int> { 0 };

        public static int GetLayerValueFromID(int id) => Ids.Contains(id) ? Ids.IndexOf(id) - Ids.IndexOf(0) : 0;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        // Where a segment first enters the shape (0 = start, 1 = end), or null if it misses.
        internal virtual float? Enter(Vector2 start, Vector2 end) => null;
    }

    // The box is taken axis-aligned in world space: position, offset and scale, no rotation.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        internal override float? Enter(Vector2 start, Vector2 end)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float t0 = 0, t1 = 1;
            bool Clip(float from, float to, float centre, float half)
            {
                float d = to - from, lo = centre - Math.Abs(half), hi = centre + Math.Abs(half);
                if (d == 0)
                    return from >= lo && from <= hi;
                float u = (lo - from) / d, v = (hi - from) / d;
                t0 = Math.Max(t0, Math.Min(u, v));
                t1 = Math.Min(t1, Math.Max(u, v));
                return t0 <= t1;
            }
            return Clip(start.x, end.x, p.x + offset.x * s.x, size.x * s.x / 2) && Clip(start.y, end.y, p.y + offset.y * s.y, size.y * s.y / 2) ? t0 : null;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    // No physics is simulated: a linecast finds the active colliders that the segment crosses, nearest first.
    public static class Physics2D
    {
        /// <summary>
        /// The normal of each hit stays zero in this stub, where Unity gives the surface normal at
        /// the hit point.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy)
                .Select(c => (c, t: c.Enter(start, end))).Where(h => h.t != null).OrderBy(h => h.t.Value)
                .Select(h => new RaycastHit2D { collider = h.c, point = start + (end - start) * h.t.Value, distance = (end - start).magnitude * h.t.Value })
                .ToArray();
    }
}
