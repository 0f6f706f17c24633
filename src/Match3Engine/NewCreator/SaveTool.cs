/*
 * Tool that, in one click, writes the creator's current level data as XML to
 * <persistentDataPath>/<folderPath>/<name>.xml, the place LoadTool reads from.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/Save")]
    public class SaveTool : ClickTool
    {
        public string folderPath = "Levels";

        public override void OnSelect()
        {
            var creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
            var clone = creator.targetData;

            string folderFullPath = string.Format("{0}/{1}", Application.persistentDataPath, folderPath);
            string fullPath = string.Format("{0}/{1}.xml", folderFullPath, clone.name);
            // Creates the folder when it is missing; an existing folder is left as it is.
            Directory.CreateDirectory(folderFullPath);
            var saver = new LevelLoaderXML(fullPath);
            saver.Save(clone, fullPath, "UTF-8");
        }
    }
}
