// Stand-in for the CameraShot plug-in (the phone's camera): a capture writes a blank placeholder
// file to the temporary folder and raises CameraShotEventListener's event with its path.
using System;
using System.IO;
using UnityEngine;

namespace CameraShot
{
    public enum ImageOrientation { UP }

    public static class AndroidCameraShot
    {
        /// <summary>
        /// Selectable, width and height are ignored, and no camera opens. The event fires before
        /// this call returns.
        /// </summary>
        public static void LaunchCameraForImageCapture(bool selectable, int width, int height)
        {
            CameraShotEventListener.Raise(Capture(".jpg"), null);
        }

        public static void LaunchCameraForVideoCapture(int quality)
        {
            CameraShotEventListener.Raise(null, Capture(".mov"));
        }

        static string Capture(string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }
    }
}

public static class CameraShotEventListener
{
    public static event Action<string, CameraShot.ImageOrientation> onImageSaved;
    public static event Action<string, Texture2D, CameraShot.ImageOrientation> onImageLoad;
    public static event Action<string> onVideoSaved;
    public static event Action<string> onError;
    public static event Action onCancel;

    internal static void Raise(string image, string video)
    {
        if (image != null && onImageSaved != null) onImageSaved(image, CameraShot.ImageOrientation.UP);
        if (video != null && onVideoSaved != null) onVideoSaved(video);
    }
}
