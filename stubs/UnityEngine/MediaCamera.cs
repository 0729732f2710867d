// Stand-in for UnityEngine's Camera: nothing is drawn; it keeps its field of view and projects world
// points onto Screen's pixels with a perspective projection.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView = 60f;
        /// <summary>Unity 4's older name for fieldOfView.</summary>
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.Objects)
                {
                    if (go == null || !go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>Pixels from the bottom-left of the screen; z is the distance along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = transform.InverseTransformDirection(position - transform.position);
            float z = d.z;
            float depth = Math.Abs(z) < 1e-6f ? (z < 0f ? -1e-6f : 1e-6f) : z;
            float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float w = Screen.width, h = Screen.height;
            float nx = d.x / depth * f * h / w, ny = d.y / depth * f;
            return new Vector3((nx * 0.5f + 0.5f) * w, (ny * 0.5f + 0.5f) * h, z);
        }
    }
}
