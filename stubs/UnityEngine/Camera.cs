// Stand-in for the Unity engine, not Unity: a camera that only projects points, in the
// perspective and orthographic views, for a screen size the host sets. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; } = Color.black;

        const float NearClipPlane = 0.3f;

        static float Aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveComponents<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Half the view's height and width at a distance in front of the camera.
        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            float nx = local.x / (h * Aspect), ny = local.y / h;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = HalfHeight(s.z);
            float nx = s.x / Screen.width * 2f - 1f, ny = s.y / Screen.height * 2f - 1f;
            return transform.position + transform.rotation * new Vector3(nx * h * Aspect, ny * h, s.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, NearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, NearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
    }
}
