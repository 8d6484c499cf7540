// Stand-in for the Screenshot Manager gallery plug-in: saves to a "Gallery" folder under persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    // The saved file's path, or "DENIED" when it could not be written.
    public static event Action<string> OnImageSaved;

    public static void SaveImage(Texture2D texture, string fileName, string fileType)
    {
        string result;
        try
        {
            string folder = Path.Combine(Application.persistentDataPath, "Gallery");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName + "." + fileType);
            File.WriteAllBytes(path, texture.EncodeToPNG());
            result = path;
            Debug.Log("[ScreenshotManager stand-in] saved " + path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            result = "DENIED";
            Debug.LogWarning("[ScreenshotManager stand-in] could not save: " + e.Message);
        }

        Action<string> handler = OnImageSaved;
        if (handler != null)
        {
            handler(result);
        }
    }
}
