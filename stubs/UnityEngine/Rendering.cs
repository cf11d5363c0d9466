// Stand-in for the Unity engine's camera, rendering, text, audio and animation parts; nothing is
// drawn or heard, the audio source logs the clip it plays (Unity is not on these machines).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, aspect = 16f / 9f, nearClipPlane = 0.3f, farClipPlane = 1000f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes, their normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            float v = camera.fieldOfView / 2f / Mathf.Rad2Deg;
            float h = Mathf.Atan2(Mathf.Tan(v) * camera.aspect, 1f);
            float sinH = (float)System.Math.Sin(h), cosH = (float)System.Math.Cos(h);
            float sinV = (float)System.Math.Sin(v), cosV = (float)System.Math.Cos(v);
            return new[]
            {
                new Plane(r * cosH + f * sinH, p),
                new Plane(-r * cosH + f * sinH, p),
                new Plane(u * cosV + f * sinV, p),
                new Plane(-u * cosV + f * sinV, p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        /// <summary>False when the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                var n = plane.normal;
                var farthest = new Vector3(n.x >= 0 ? bounds.max.x : bounds.min.x, n.y >= 0 ? bounds.max.y : bounds.min.y, n.z >= 0 ? bounds.max.z : bounds.min.z);
                if (plane.GetDistanceToPoint(farthest) < 0) return false;
            }
            return true;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var c) ? c : Color.white; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>No art here: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, mute;
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) Debug.Log("[sound] " + (clip == null ? "none" : clip.name));
        }
    }

    public class Animator : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
