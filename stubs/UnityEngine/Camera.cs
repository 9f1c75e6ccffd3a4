// Stand-in for Unity's UnityEngine.Camera, Canvas and Ray: an orthographic camera mapping the fixed screen onto the world around it.
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera of an active object tagged (or named) MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] cameras = Engine.SceneObjects().Where(go => go.activeInHierarchy)
                    .SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
                // Unity matches only the MainCamera tag and gives null when no enabled camera
                // carries it; this stub also accepts the name, or else any enabled camera.
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera") || c.name == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        /// <summary>
        /// The camera's rotation is ignored here, unlike Unity, so every mapping below acts as an
        /// unrotated orthographic camera.
        /// </summary>
        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
    }
}
