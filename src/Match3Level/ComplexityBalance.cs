/*
 * XML-serializable balance data: a near-win fraction stored as an attribute, and a list of tasks,
 * each pairing an id with a complexity value.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

namespace Match3Level
{
    [Serializable]
    public class ComplexityBalanceTask
    {
        [XmlElement("id")]
        public int id;

        [XmlElement("complexity")]
        public int complexity;
    }


    [Serializable]
    public class ComplexityBalance
    {
        /// <summary>
        /// Because this DefaultValue matches the initializer, XmlSerializer leaves the attribute
        /// out when the value is 0.9.
        /// </summary>
        [DefaultValue(0.9f)]
        [XmlAttribute("nearWinPersent")]
        public float nearWinPersent = 0.9f;

        [XmlArray("levelComplexities")]
        public List<ComplexityBalanceTask> levelComplexityies = new List<ComplexityBalanceTask>();
    }
}
