using System.IO;

namespace Swrve
{
    /// <summary>
    /// A simple wrapper around basic file I/O that works on both .NET and Unity.
    /// To be used in situations where we don't know if .NET or Unity is being used.
    /// e.g. in shared Swrve Client code.
    /// We should only use this class for binary and text files in the file system.
    /// </summary>
    public static class CrossPlatformFile
    {
        public static void Delete(string path)
        {
            // File.Delete does not throw when the file is absent.
            File.Delete(path);
        }

        public static bool Exists(string path)
        {
            // Returns false for a missing file as well as an invalid path.
            return File.Exists(path);
        }

        public static byte[] ReadAllBytes(string path)
        {
            byte[] fileBytes = null;
            // FileMode.Open throws if the file does not exist.
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
                fileBytes = new byte[fileStream.Length];
                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    reader.Read(fileBytes, 0, (int) fileStream.Length);
                }
            }
            return fileBytes;
        }

        public static string LoadText(string path)
        {
            string text = null;
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
                // StreamReader detects a byte-order mark if present and defaults to UTF-8.
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    text = reader.ReadToEnd();
                }
            }
            return text;
        }

        public static void SaveBytes(string path, byte[] bytes)
        {
            // FileMode.Create replaces any existing file, so nothing of the old contents remains.
            using (FileStream file = File.Open(path, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(file))
                {
                    writer.Write(bytes);
                }
            }
        }

        public static void SaveText(string path, string data)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                // StreamWriter writes UTF-8 without a byte-order mark by default.
                using (StreamWriter writer = new StreamWriter(fileStream))
                {
                    writer.Write(data);
                }
            }
        }
    }
}
