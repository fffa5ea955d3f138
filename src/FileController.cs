/*
 * Static helpers that check for, read and write image files on disk; BaseService uses them to
 * cache the downloaded banner PNGs.
 */
using UnityEngine;
using System.IO;

public class FileController
{

    public static bool isHaveImg(string filePath)
    {

        return File.Exists(filePath);
    }

    /// <summary>
    /// Returns null when no file exists at the path.
    /// </summary>
    public static Texture2D LoadTextureFromFile(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }

        return tex;
    }

    /// <summary>
    /// A null texture writes nothing; otherwise the PNG replaces any existing file at the path.
    /// </summary>
    public static void SaveTextureToFile(Texture2D texture, string filePath)
    {
        if (texture == null)
        {
            return;
        }

        byte[] bytes = texture.EncodeToPNG();

        File.WriteAllBytes(filePath, bytes);
    }
}
