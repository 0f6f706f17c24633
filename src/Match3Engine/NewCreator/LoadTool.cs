/*
 * Tool that asks for a file name in the inspect popup and, when editing ends, loads that level XML
 * from persistent storage into the creator.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Tools/Load")]
    public class LoadTool : DataInputTool
    {
        public string folderPath = "Levels";
        [HideInInspector]
        public string fileName = string.Empty;

        private readonly string[] fields =
            {
                nameof(fileName)
            };

        protected override void OnBeforeEdit()
        {
            // Prefilled with the current level's name.
            fileName = creator.targetData.name;
        }

        protected override object Target()
        {
            return this;
        }

        protected override string[] Fields()
        {
            return fields;
        }

        protected override void OnEndEdit()
        {
            try
            {
                // With folderPath "Levels" and fileName "a", this gives
                // <persistentDataPath>/Levels/a.xml, the same layout SaveTool writes.
                string fullPath = string.Format("{0}/{1}/{2}.xml", Application.persistentDataPath, folderPath, fileName);
                var loader = new LevelLoaderXML(fullPath);
                var data = loader.Load<Match3Level.LevelData>();
                // Only levelData is replaced, with a deep clone; targetData.name stays as it was.
                creator.targetData.levelData = ObjectExtensions.DeepClone(data.levelData);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            // Runs even after a failed load, so the popup still closes and an action is
            // registered.
            base.OnEndEdit();
        }
    }
}
