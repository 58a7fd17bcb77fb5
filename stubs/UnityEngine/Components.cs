// Stand-in of the Unity engine's built-in components and assets: Camera (orthographic), colliders
// and Physics.Raycast, renderers, materials, textures, GUIText, text assets. Nothing is drawn: a
// renderer only holds its material and a texture only its size.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled && go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Ignores the orthographic flag and the camera's rotation, unlike Unity, which projects in
        /// perspective when orthographic is false and turns the result with the camera. With a
        /// 480x800 screen and size 5 the half width is 3, so (480, 400) maps 3 units right of the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2f * HalfWidth,
                               p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                               p.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2f * HalfWidth) + 0.5f, (position.y - p.y) / (2f * orthographicSize) + 0.5f, position.z - p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

        /// <summary>The nearest enabled box collider on an active object of the mask's layers that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = distance;
            bool hit = false;
            foreach (GameObject go in Engine.Objects)
            {
                // Only box colliders are tested, and only as boxes aligned to the world axes;
                // Unity also tests other collider shapes and turns boxes with their objects.
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                Vector3 scale = go.transform.lossyScale;
                Vector3 center = go.transform.position + Vector3.Scale(box.center, scale);
                Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
                float t;
                if (Enter(ray, center, new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)), out t) && t <= nearest)
                {
                    nearest = t;
                    hit = true;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * t, distance = t };
                }
            }
            return hit;
        }

        private static bool Enter(Ray ray, Vector3 center, Vector3 half, out float enter)
        {
            // Because near starts at zero, a ray whose origin lies inside a box hits it at
            // distance 0, whereas Unity's Raycast does not report colliders that contain the
            // origin.
            float near = 0f, far = float.PositiveInfinity;
            float[] origin = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] extent = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0f)
                {
                    if (Math.Abs(origin[i]) > extent[i])
                    {
                        enter = 0f;
                        return false;
                    }
                    continue;
                }
                float a = (-extent[i] - origin[i]) / direction[i], b = (extent[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            enter = near;
            return near <= far;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, unlike Unity, whose material getter gives the renderer its own copy of a
        /// shared material.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text;
    }

    /// <summary>A plain stand-in bundle: its main asset is the downloaded file as a text asset.</summary>
    public class AssetBundle : Object
    {
        public Object mainAsset;
    }
}
