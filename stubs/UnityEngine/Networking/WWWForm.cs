// Stand-in for Unity's UnityEngine.WWWForm: form fields and files, encoded as
// application/x-www-form-urlencoded (fields only) or multipart/form-data (with a file).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// One entry per added field sits at the same index in four parallel lists, and data rebuilds
    /// the whole body on every read. A single AddBinaryData call switches both headers and data to
    /// multipart for all fields. In the url-encoded body, each value is read back from its bytes as
    /// UTF-8, whatever Encoding it was added with.
    /// </summary>
    public class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary;
        bool m_ContainsFiles;

        public WWWForm()
        {
            // A boundary from the seeded Random keeps runs repeatable.
            var sb = new StringBuilder("StandInBoundary");
            for (var i = 0; i < 24; i++) sb.Append((char)('a' + Random.Range(0, 26)));
            m_Boundary = sb.ToString();
        }

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_FileNames.Add(null);
            m_Values.Add(e.GetBytes(value ?? ""));
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            m_Names.Add(fieldName);
            m_FileNames.Add(fileName ?? fieldName + ".dat");
            m_Values.Add(contents ?? new byte[0]);
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles
                    ? "multipart/form-data; boundary=\"" + m_Boundary + "\""
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_ContainsFiles)
                {
                    for (var i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0) ms.WriteByte((byte)'&');
                        Write(ms, System.Net.WebUtility.UrlEncode(m_Names[i]) + "=" + System.Net.WebUtility.UrlEncode(Encoding.UTF8.GetString(m_Values[i])));
                    }
                    return ms.ToArray();
                }
                for (var i = 0; i < m_Names.Count; i++)
                {
                    Write(ms, "--" + m_Boundary + "\r\n");
                    var disposition = "Content-Disposition: form-data; name=\"" + m_Names[i] + "\"";
                    if (m_FileNames[i] != null) disposition += "; filename=\"" + m_FileNames[i] + "\"";
                    Write(ms, disposition + "\r\n");
                    Write(ms, "Content-Type: " + m_Types[i] + "\r\n\r\n");
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(Stream s, string text)
        {
            var b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
