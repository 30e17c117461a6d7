using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace BoardUtilities
{
    /// <summary>
    /// Saves and reads objects as XML files, protected for the current user when asked
    /// </summary>
    public static class SecureSerializer
    {
        /// <summary>
        /// Reads an object of type T (or of a type it includes) from the file
        /// </summary>
        /// <param name="fileName">File to read</param>
        /// <param name="encrypted">True when the file was written protected</param>
        /// <returns>The object read</returns>
        public static T ReadSecureFile<T>(string fileName, bool encrypted)
        {
            var data = File.ReadAllBytes(fileName);
            if (encrypted)
                data = ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
            using (var stream = new MemoryStream(data))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the object as XML of type T to the file
        /// </summary>
        /// <param name="obj">Object to write</param>
        /// <param name="fileName">File to write</param>
        /// <param name="encrypted">True to protect the file for the current user</param>
        public static void WriteSecureFile<T>(T obj, string fileName, bool encrypted)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
                var data = stream.ToArray();
                if (encrypted)
                    data = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
                File.WriteAllBytes(fileName, data);
            }
        }
    }
}
