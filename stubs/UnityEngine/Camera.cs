// Stand-in for the Unity engine (UnityEngine.Camera): the view's maths computed for real from the
// camera's transform, projection and the screen size. Nothing is drawn: each frame, after
// LateUpdate, a camera whose behaviours have OnRenderImage renders its background colour into a
// frame and hands it through those behaviours in turn, the last one writing to the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.objects.ToArray())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled && go.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>Half the view's height at distance depth: the orthographic size, or the field of view's.</summary>
        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        /// <summary>The ray from the near plane through a screen point given in pixels from the bottom left.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = HalfHeight(1f);
            Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * half * aspect, (position.y / pixelHeight * 2f - 1f) * half, 1f);
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                local.z = nearClipPlane;
                return new Ray(transform.position + rotation * local, rotation * new Vector3(0f, 0f, 1f));
            }
            Vector3 direction = rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        /// <summary>A world point in screen pixels from the bottom left, with its depth in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            return new Vector3((local.x / (half * aspect) + 1f) * 0.5f * pixelWidth, (local.y / half + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>Renders every enabled camera on an active object; the frame loop calls this after LateUpdate.</summary>
        internal static void RenderAll()
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                foreach (Camera camera in go.GetComponents<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        camera.Render();
                    }
                }
            }
        }

        private void Render()
        {
            List<MonoBehaviour> effects = new List<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled && EngineLoop.FindMessage(behaviour.GetType(), "OnRenderImage", 2) != null)
                {
                    effects.Add(behaviour);
                }
            }
            if (effects.Count == 0)
            {
                return;
            }
            RenderTexture source = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
            source.Fill(backgroundColor);
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture destination = i == effects.Count - 1 ? null : RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
                EngineLoop.Send(effects[i], "OnRenderImage", source, destination);
                RenderTexture.ReleaseTemporary(source);
                source = destination;
            }
        }
    }
}
