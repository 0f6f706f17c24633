/*
 * Defines the XmlSerializer models for two level documents, both rooted at "root". LevelsScheme
 * nests level groups, then A/B groups, then levels, then variant filenames. LevelsBalance nests
 * level groups, then per-level balance attributes and rewards. The array fields start empty, so a
 * missing element reads back as an empty array instead of null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Match3Engine;
using UnityEngine;

namespace Match3Level
{
    [XmlRoot("root")]
    public class LevelsScheme
    {
        /// <summary>
        /// Element names are given outright, so renaming a field does not change the XML it reads
        /// or writes.
        /// </summary>
        [XmlArray("LevelGroups")]
        [XmlArrayItem("LevelGroup")]
        public LevelSchemeGroup[] groups = new LevelSchemeGroup[0];
    }

    public class LevelSchemeGroup
    {
        /// <summary>
        /// Parsed by Match3Type member name, so a value that is not a member makes deserialization
        /// fail.
        /// </summary>
        [XmlAttribute("type")]
        public Match3Type type;

        [XmlAttribute("key")]
        public string key = string.Empty;

        [XmlArray("ABGroups")]
        [XmlArrayItem("ABGroup")]
        public ABGroup[] abGroups = new ABGroup[0];
    }

    public class ABGroup
    {
        [XmlAttribute("name")]
        public string groupId = string.Empty;

        [XmlArray("Levels")]
        [XmlArrayItem("Level")]
        public ABLevel[] levels = new ABLevel[0];
    }

    public class ABLevel
    {
        [XmlAttribute("key")]
        public string key = string.Empty;

        [XmlArray("Variants")]
        [XmlArrayItem("Variant")]
        public ABLevelVariant[] variants = new ABLevelVariant[0];
    }

    public class ABLevelVariant
    {
        [XmlAttribute("filename")]
        public string filename = string.Empty;
    }

    [XmlRoot("root")]
    [System.Serializable]
    public class LevelsBalance
    {
        [XmlArray("LevelGroupData")]
        [XmlArrayItem("LevelGroup")]
        public LevelBalanceGroup[] groups = new LevelBalanceGroup[0];
    }

    [System.Serializable]
    public class LevelBalanceGroup 
    {
        [XmlAttribute("type")]
        public Match3Type type;
        
        [XmlAttribute("typeId")]
        public int typeId;
        
        [XmlAttribute("key")]
        public string key = string.Empty;

        [XmlArray("LevelData")]
        [XmlArrayItem("level")]
        public LevelBalance[] levels = new LevelBalance[0];
    }

    [System.Serializable]
    public class LevelBalance
    {
        /// <summary>
        /// Stored as levelId but read from the "file" attribute.
        /// </summary>
        [XmlAttribute("file")]
        public string levelId = string.Empty;

        [XmlAttribute("capacity")]
        public int capacity;

        [XmlAttribute("coins")]
        public int coins;

        [XmlAttribute("steps")]
        public int steps;

        [XmlAttribute("time")]
        public int time;

        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue when writing.
        /// On reading, a missing attribute keeps the field's initial value, here false.
        /// </summary>
        [XmlAttribute("withoutReward")]
        [DefaultValue(false)]
        public bool withoutReward;

        [XmlAttribute("boosterStep")]
        public int boosterStep;

        [XmlAttribute("share")]
        [DefaultValue(false)]
        public bool share;

        /// <summary>
        /// Field name and XML attribute name differ: "levels_version" maps to levelVersion.
        /// </summary>
        [XmlAttribute("levels_version")]
        [DefaultValue(0)]
        public int levelVersion;

        [XmlAttribute("d")]
        [DefaultValue(0)]
        public int d;

        [XmlAttribute("levelDate")]
        [DefaultValue(0)]
        public int levelDate;

        [XmlAttribute("complexity")]
        [DefaultValue(0)]
        public int complexity;

        [XmlArray("levelRewards")]
        [XmlArrayItem("reward")]
        public LevelReward[] levelRewards = new LevelReward[0];
    }
}
