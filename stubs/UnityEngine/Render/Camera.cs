// Stand-in for part of the Unity engine: the camera (Camera.main and a perspective WorldToViewportPoint).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; }

        // The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Player.SceneComponents<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // x, y in 0..1 across the view (aspect Screen.width / Screen.height); z = distance along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Quaternion rot = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Dot(d, rot * new Vector3(1f, 0f, 0f)), y = Dot(d, rot * new Vector3(0f, 1f, 0f)), z = Dot(d, rot * new Vector3(0f, 0f, 1f));
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(0.5f + 0.5f * x / (z * tan * aspect), 0.5f + 0.5f * y / (z * tan), z);
        }

        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }
}
