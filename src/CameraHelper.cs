using UnityEngine;

public static class CameraHelper
{
    public static Bounds SceneCameraBounds
    {
        get { return GetSceneCamera().OrthographicBounds(); }
    }

    public static Camera GetSceneCamera()
    {
        return Camera.main;
    }
}

public static class CameraExtensions
{
    // The world area an orthographic camera sees, centred on the camera.
    public static Bounds OrthographicBounds(this Camera cam)
    {
        float height = cam.orthographicSize * 2f;
        return new Bounds(cam.transform.position, new Vector3(height * cam.aspect, height, 0f));
    }
}
