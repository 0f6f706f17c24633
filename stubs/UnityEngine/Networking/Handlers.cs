// Stand-in for Unity's UnityEngine.Networking upload and download handlers: UploadHandler(Raw) holds the body
// to send; DownloadHandler(Buffer) the bytes received; DownloadHandlerTexture decodes them into a Texture2D;
// DownloadHandlerAssetBundle opens the bundle (a folder or file at the request's local path) through AssetBundle.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data => m_Data;
        public string contentType { get; set; }
        public float progress { get; internal set; }

        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
            contentType = "application/octet-stream";
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_Done;

        public bool isDone => m_Done;
        public byte[] data => m_Data;
        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);

        // Called on the main thread when the request has finished.
        internal virtual void Receive(HttpResult result)
        {
            m_Data = result.data;
            m_Done = true;
        }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler != null ? www.downloadHandler.text : null;
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Done && m_Data != null && m_Data.Length > 0)
                {
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(m_Data)) m_Texture = t;
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            var h = www.downloadHandler as DownloadHandlerTexture;
            return h != null ? h.texture : null;
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;
        string m_LocalPath;

        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }

        internal override void Receive(HttpResult result)
        {
            base.Receive(result);
            m_LocalPath = result.localPath;
        }

        // The bundle of a local request (its folder or file); null for a failed request or a web download.
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done && !string.IsNullOrEmpty(m_LocalPath))
                    m_Bundle = AssetBundle.LoadFromFile(m_LocalPath);
                return m_Bundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var h = www.downloadHandler as DownloadHandlerAssetBundle;
            return h != null ? h.assetBundle : null;
        }
    }
}
