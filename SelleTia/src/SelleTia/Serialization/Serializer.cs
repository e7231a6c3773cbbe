using System.IO;

namespace SelleTia.Serialization
{
    /// <summary>
    /// Base of the file serializers: each keeps one file and rewrites it whole.
    /// </summary>
    public class Serializer
    {
        private readonly string _FilePath;

        public Serializer(string filePath)
        {
            _FilePath = filePath;
        }

        /// <summary>
        /// Replaces the file's content, creating its folder when needed.
        /// </summary>
        protected void WriteToFile(string content)
        {
            string folder = Path.GetDirectoryName(_FilePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(_FilePath, content);
        }

        /// <summary>
        /// The file's content, or null when there is no file.
        /// </summary>
        protected string ReadFile()
        {
            return File.Exists(_FilePath) ? File.ReadAllText(_FilePath) : null;
        }
    }
}
