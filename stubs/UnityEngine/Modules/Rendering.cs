// Plain stand-in for the Unity engine written for this project: cameras, renderers and art as blank holders; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Nothing is read and Apply below does nothing, unlike the engine, which copies screen
        /// pixels into the texture and uploads them on Apply.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }

        public Rect rect
        {
            get { return texture != null ? new Rect(0.0f, 0.0f, texture.width, texture.height) : new Rect(); }
        }

        /// <summary>
        /// The rect and pivot are ignored, so rect always covers the whole texture, unlike the
        /// engine, where the sprite keeps the rect it was made with.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// A new shader is always given, unlike the engine, which gives null for a name it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (var kv in source.m_colors)
                m_colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_offsets)
                m_offsets[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            return m_colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        Material[] m_materials;

        public bool enabled { get; set; } = true;

        // Never drawn, so never seen.
        public bool isVisible
        {
            get { return false; }
        }

        public Material material
        {
            get { return m_material ?? (m_material = new Material((Shader)null)); }
            set { m_material = value; }
        }

        public Material[] materials
        {
            get { return m_materials ?? (m_materials = new[] { material }); }
            set { m_materials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60.0f;
        public float farClipPlane { get; set; } = 1000.0f;
        public DepthTextureMode depthTextureMode { get; set; }

        // The first enabled camera tagged MainCamera; a scene always has one, so a blank
        // "Main Camera" is made in the current scene when none is there.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                }
                // The engine gives null when no enabled camera is tagged MainCamera, rather than
                // making one.
                var go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        // A plain perspective projection of the camera's view onto Screen.width x Screen.height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            if (Mathf.Abs(local.z) < 1E-06f)
                return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
            var f = Screen.height * 0.5f / Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width * 0.5f + local.x / local.z * f, Screen.height * 0.5f + local.y / local.z * f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var f = Screen.height * 0.5f / Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var dir = new Vector3((position.x - Screen.width * 0.5f) / f, (position.y - Screen.height * 0.5f) / f, 1.0f);
            // The ray starts at the camera's own position, unlike the engine, whose ray starts on
            // the near clip plane.
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientGroundColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }

    public static class QualitySettings
    {
        // Nothing is rendered, so the level has no effect.
        public static void SetQualityLevel(int index)
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_playing;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void Clear()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
