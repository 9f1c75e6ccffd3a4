// Stand-in for Unity's UnityEngine.WWW: reads local files at once (jar:file://<dataPath>!/assets/<name> is <dataPath>/StreamingAssets/<name>).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The path mapping and the read both happen in the constructor, so isDone is true at once,
    /// where Unity's WWW loads asynchronously.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            string path = url;
            int assets = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:file://") && assets >= 0)
            {
                path = Path.Combine(Application.dataPath, "StreamingAssets", url.Substring(assets + "!/assets/".Length));
            }
            else if (url.StartsWith("file://"))
            {
                path = url.Substring("file://".Length);
            }
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                bytes = Array.Empty<byte>();
                error = "Cannot read " + url + ": " + e.Message;
            }
        }

        public bool isDone => true;
        public byte[] bytes { get; }
        public string error { get; }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');

        public void Dispose()
        {
        }
    }
}
