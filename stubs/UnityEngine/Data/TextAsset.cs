// Stand-in for Unity's UnityEngine.TextAsset: the text (and bytes) of a data file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a fresh copy as Unity does, so writing into it
        /// changes text.
        /// </summary>
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }
}
