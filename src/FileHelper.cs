using System.IO;

/// <summary>
/// File access for the saved data under the persistent data path. Create and WriteAllBytes make
/// the missing folders of the path first.
/// </summary>
public static class FileHelper
{
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    public static Stream Create(string path)
    {
        CreateFolder(path);
        return File.Create(path);
    }

    public static Stream Open(string path)
    {
        return File.OpenRead(path);
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void WriteAllBytes(string path, byte[] bytes)
    {
        CreateFolder(path);
        File.WriteAllBytes(path, bytes);
    }

    static void CreateFolder(string path)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }
}
