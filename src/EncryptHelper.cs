using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts saved data with DES in CBC mode; the project's key and IV are eight characters each.
/// </summary>
public static class EncryptHelper
{
    public static byte[] Encrypt(byte[] data, string iv, string key)
    {
        using (DES des = DES.Create())
        {
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(iv);
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
