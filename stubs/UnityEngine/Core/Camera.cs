// Stand-in for Unity's Camera: perspective projection for screen points and rays, culling mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        float aspectValue = -1;

        public float fieldOfView = 60;
        public float farClipPlane = 1000;
        public int cullingMask = -1;

        public float aspect
        {
            get { return aspectValue > 0 ? aspectValue : (float)Screen.width / Screen.height; }
            set { aspectValue = value; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> result = new List<Camera>();
                foreach (GameObject go in Engine.AllGameObjects())
                {
                    foreach (Camera c in go.GetComponents<Camera>())
                    {
                        if (c.isActiveAndEnabled)
                        {
                            result.Add(c);
                        }
                    }
                }
                return result.ToArray();
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>
        /// This is always a perspective projection over the whole screen, whereas Unity also
        /// handles orthographic cameras and a camera viewport smaller than the screen.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(v.z) < 1e-6f)
            {
                return new Vector3(0, 0, v.z);
            }
            float nx = v.x / (v.z * TanHalf * aspect);
            float ny = v.y / (v.z * TanHalf);
            return new Vector3((nx + 1) * 0.5f * pixelWidth, (ny + 1) * 0.5f * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / pixelWidth * 2 - 1;
            float ny = position.y / pixelHeight * 2 - 1;
            Vector3 dir = new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1);
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}
