namespace TMPro
{
    /// <summary>
    /// Structure which holds the attribute values defined on a rich text tag.
    /// </summary>
    public struct XML_TagAttribute
    {
        /// <summary>
        /// Lacks Serializable, so Unity's serializer never saves these parse results with assets.
        /// </summary>
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
