// Stand-in for Unity's Shader, Material (keeps its values), MaterialPropertyBlock, Renderer, SpriteRenderer, Camera and Rigidbody (torque integrated per frame).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly string[] builtIn = { "Standard", "Sprites/", "UI/", "Unlit/", "Legacy Shaders/", "Hidden/", "Custom/", "Skybox/", "Particles/", "Mobile/", "TextMeshPro/" };

        /// <summary>
        /// Always true here, whereas Unity gives false when the shader can't run on the current
        /// graphics hardware.
        /// </summary>
        public bool isSupported => true;

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        // Built-in shader names and the usual project prefixes exist; any other name is not found (null).
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name) || !builtIn.Any(p => name == p || (p.EndsWith("/") && name.StartsWith(p)))) return null;
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<int, object>(source.values); }

        public Shader shader { get; set; }

        T Get<T>(int id, T fallback) => values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => values[nameID] = value;
        public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;

        internal override Object CloneAsset() { var c = (Material)base.CloneAsset(); c.values = new Dictionary<int, object>(values); return c; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<int, object> values = new Dictionary<int, object>();
        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => values.TryGetValue(Shader.PropertyToID(name), out var v) && v is float f ? f : 0f;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        readonly Dictionary<int, object> block = new Dictionary<int, object>();

        public Material sharedMaterial { get => shared.FirstOrDefault(); set { shared = new[] { value }; instanced = false; } }

        // Like Unity, reading material gives this renderer its own copy of the shared material(s).
        public Material material { get => materials.FirstOrDefault(); set { shared = new[] { value }; instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.values.Clear();
            foreach (var kv in block) properties.values[kv.Key] = kv.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.Clear();
            if (properties != null) foreach (var kv in properties.values) block[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// Has no sprite, color or flip properties here, unlike Unity's SpriteRenderer.
    /// </summary>
    public sealed class SpriteRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        // The first enabled camera on an active object named "Main Camera" (the stand-in has no tags).
        public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.name == "Main Camera");
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> all = new List<Rigidbody>();
        Vector3 angularStep;

        public Rigidbody() { all.Add(this); }

        public float mass { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.deltaTime;
            switch (mode)
            {
                // Unity divides torque by the body's inertia tensor, not by mass, and spreads
                // Force and Acceleration over the fixed physics step; here the step is scaled by
                // Time.deltaTime at the moment of the call.
                case ForceMode.Force: angularStep += torque * (dt / mass); break;
                case ForceMode.Acceleration: angularStep += torque * dt; break;
                case ForceMode.Impulse: angularStep += torque / mass; break;
                default: angularStep += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);

        // One physics step per frame: apply torque, angular drag, clamp to maxAngularVelocity, rotate; velocity moves the object (no gravity).
        internal static void StepAll(float dt)
        {
            all.RemoveAll(r => r.destroyed);
            foreach (var r in all.ToList())
            {
                if (!r.gameObject.activeInHierarchy || r.isKinematic) { r.angularStep = Vector3.zero; continue; }
                var w = (r.angularVelocity + r.angularStep) * Math.Max(0f, 1f - dt * r.angularDrag);
                r.angularStep = Vector3.zero;
                if (w.magnitude > r.maxAngularVelocity) w = w.normalized * r.maxAngularVelocity;
                r.angularVelocity = w;
                if (w.sqrMagnitude > 0) r.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * r.transform.rotation;
                // Velocity is never changed here by gravity or collisions, unlike a Unity body
                // that uses gravity.
                r.transform.position += r.velocity * dt;
            }
        }

        internal static void Reset() => all.Clear();
    }
}
