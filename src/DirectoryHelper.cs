using System.IO;

/// <summary>
/// Folder access beside FileHelper.
/// </summary>
public static class DirectoryHelper
{
    /// <summary>
    /// Makes the folder and the missing folders above it; an existing folder is left as it is.
    /// </summary>
    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }
}
