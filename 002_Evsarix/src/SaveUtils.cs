using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// The local save files: the XML text encrypted with AES (CBC). A file is a fresh 16-byte IV
/// followed by the ciphertext; the key is derived here from a fixed phrase.
/// </summary>
public static class SaveUtils
{
    static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("Evsarix local save"));

    public static void EncryptAndSave(string path, string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            using (FileStream file = File.Create(path))
            {
                file.Write(aes.IV, 0, aes.IV.Length);
                file.Write(data, 0, data.Length);
            }
        }
    }

    /// <summary>
    /// Throws when the file is missing, too short or not encrypted with this key.
    /// </summary>
    public static string DecryptAndRead(string path)
    {
        byte[] all = File.ReadAllBytes(path);
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
        }
    }

    public static void EncryptAndSerialize<T>(string path, T obj)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(writer, obj);
        EncryptAndSave(path, writer.ToString());
    }

    public static T DecryptAndDeserialize<T>(string path)
    {
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(DecryptAndRead(path)));
    }
}
