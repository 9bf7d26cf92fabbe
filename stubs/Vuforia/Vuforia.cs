// Stand-in for Vuforia (AR SDK and device camera): always enabled; the camera keeps its direction.
namespace Vuforia
{
    public static class VuforiaRuntimeUtilities
    {
        public static bool IsVuforiaEnabled() { return true; }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT = 0, CAMERA_BACK = 1, CAMERA_FRONT = 2 }

        public static CameraDevice Instance { get; } = new CameraDevice();
        CameraDirection direction;

        /// <summary>
        /// Init and the other device calls here always succeed, while Vuforia's device calls can
        /// return false.
        /// </summary>
        public bool Init(CameraDirection cameraDirection)
        {
            direction = cameraDirection;
            return true;
        }

        public bool Start()
        {
            UnityEngine.Debug.Log("Camera started: " + direction);
            return true;
        }
        public bool Stop() { return true; }
        public bool Deinit() { return true; }
        public CameraDirection GetCameraDirection() { return direction; }
    }
}
