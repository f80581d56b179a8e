/*
 * Stores data in files as encrypted text and reads it back: the generic writer serializes to JSON
 * and then encrypts, while RecoverFile decrypts and then deserializes.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace ALRADOR.Utils
{
    public static class Misc
    {
        public static string GetLocalPath(string fileName)
        {
            // CodeBase is a URI, so it is turned into a local path before its folder is taken.
            string fullPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            return Path.Combine(fullPath, fileName);
        }

        public static void CreateFileAndStoreInfo(string path, string content)
        {
            // The text is encrypted as given, without JSON encoding, so RecoverFile will parse
            // that raw text as JSON.
            CreateFile(path);
            var encryptedText = Exchange.Encrypt(content);
            File.WriteAllText(path, encryptedText);
        }

        public static void CreateFileAndStoreInfo<T>(string path, T content)
        {
            CreateFile(path);
            var textToEncrypt = JsonConvert.SerializeObject(content);
            var encryptedText = Exchange.Encrypt(textToEncrypt);
            File.WriteAllText(path, encryptedText);
        }

        public static void CreateFile(string path)
        {
            // File.Create creates or truncates the file.
            FileStream fs = File.Create(path);
            fs.Close();
        }

        public static T RecoverFile<T>(string path)
        {
            var encryptedText = File.ReadAllText(path);
            var text = Exchange.Decrypt(encryptedText); 
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
