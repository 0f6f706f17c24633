using System.Xml;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A day of a chapter: the quests the player does that day. Days are numbered within their
    /// chapter (the id attribute).
    /// </summary>
    public class Day : BaseQuestPack
    {
        public new int Id { get; private set; }

        public Chapter ParentChapter { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);
            int id;
            int.TryParse(base.Id, out id);
            Id = id;
        }
    }
}
