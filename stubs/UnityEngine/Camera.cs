// Stand-in for UnityEngine.Camera: renders nothing; an orthographic view centred on its position.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera", or else the first enabled camera in the loaded scenes.
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>().Where(camera => camera.isActiveAndEnabled).ToArray();
                return cameras.FirstOrDefault(camera => camera.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        // Half the view's height in world units.
        public float orthographicSize { get; set; } = 5f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(Screen.width * 0.5f + offset.x * pixelsPerUnit, Screen.height * 0.5f + offset.y * pixelsPerUnit, offset.z);
        }
    }
}
