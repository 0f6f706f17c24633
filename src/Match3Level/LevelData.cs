/*
 * Describes a match-3 level as plain data read by both XmlSerializer and Unity's serializer: a
 * LevelData asset holds one FieldData, which holds a grid of LineData rows of CellData cells plus
 * fruit, goal, spawn and chipset settings. XmlAttribute members become attributes, XmlElement
 * arrays repeat without a wrapper element, and members with no Xml attribute become child elements
 * named after the field. XmlSerializer leaves out any member whose value equals its DefaultValue,
 * so loading relies on each field initializer giving that same value back. Apart from grid
 * accessors and one weight getter, the classes hold no logic.
 */
namespace Match3Level
{
    using Match3Engine;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Serialization;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Reward entry written as two XML attributes; count is stored under the name value, so
    /// renaming the field does not change the file format.
    /// </summary>
    [Serializable]
    public class LevelReward
    {
        [XmlAttribute("type")]
        public SoftCurrencyType type;
        [XmlAttribute("value")]
        public int count;
    }

    #region обертки для поддержки типов данных с пустым конструктором
    /// <summary>
    /// One grid cell. Each attribute member pairs a DefaultValue with a matching initializer: a
    /// cell whose id is -1 is written without an id attribute, and on load the initializer restores
    /// -1, so changing only one of the two would alter cells after a save and reload.
    /// </summary>
    [Serializable]
    public class CellData
    {
        [DefaultValue(false), XmlAttribute("cell")]
        public bool exists;

        [DefaultValue(-1), XmlAttribute("id")]
        public int id = -1;

        [DefaultValue(false), XmlAttribute("birth")]
        public bool birth; // это колонка, с которой падают фрукты

        [DefaultValue(false), XmlAttribute("collector")]
        public bool collector;

        [DefaultValue(false), XmlAttribute("fruitBox")]
        public bool isFruitBox;

        [DefaultValue(false), XmlAttribute("isChipsFountainWell")]
        public bool isChipsFountainWell;

        [DefaultValue(-1), XmlAttribute("fruit")]
        public int fruit = -1;
        
        [DefaultValue(0), XmlAttribute("rope")]
        public int locks; // пока использую под веревки на клетках

        /// <summary>
        /// FormerlySerializedAs lets Unity load data saved under the old blockFull name, which held
        /// a string, into this field, leaving the bool blockFull free to take that name; in XML the
        /// string lives under oldBlockFull.
        /// </summary>
        [DefaultValue(""), XmlAttribute("oldBlockFull")]
        [FormerlySerializedAs("blockFull")]
        public string oldBlockFull = string.Empty;

        [DefaultValue(false), XmlAttribute("blockFull")]
        public bool blockFull;

        /// <summary>
        /// The field is colorBlock but the XML attribute is block; -1 is both the initializer and
        /// the default, so a -1 block is never written.
        /// </summary>
        [DefaultValue(-1), XmlAttribute("block")]
        public int colorBlock = -1;

        [DefaultValue(0), XmlAttribute("box_level")]
        public int boxLevel;

        [DefaultValue(0), XmlAttribute("ice")]
        public int ice;

        [DefaultValue(0), XmlAttribute("addMove")]
        public int countFreeMoves;

        [DefaultValue(false), XmlAttribute("borderL")]
        public bool borderLeft;

        [DefaultValue(false), XmlAttribute("borderR")]
        public bool borderRight;

        [DefaultValue(false), XmlAttribute("borderU")]
        public bool borderUpper;

        [DefaultValue(false), XmlAttribute("borderD")]
        public bool borderDown;

        [DefaultValue(0), XmlAttribute("streamNum")]
        public int streamNum;

        /// <summary>
        /// XML calls this streamLen while the field is streamLenght; the attribute name, not the
        /// field name, is what saved files depend on.
        /// </summary>
        [DefaultValue(0), XmlAttribute("streamLen")]
        public int streamLenght;

        [DefaultValue(false), XmlAttribute("streamCel")]
        public bool streamCel;

        [DefaultValue(0), XmlAttribute("rabbitHole")]
        public int rabbitHole;

        /// <summary>
        /// Same rename as oldBlockFull: Unity data saved under the string field mud lands here, and
        /// the integer mud takes the name.
        /// </summary>
        [DefaultValue(""), XmlAttribute("oldMud")]
        [FormerlySerializedAs("mud")]
        public string oldMud = string.Empty;

        [DefaultValue(0), XmlAttribute("mud")]
        public int mud;

        [DefaultValue(0), XmlAttribute("coins")]
        public int coins;

        /// <summary>
        /// Same pattern again, with the new rock field being a bool.
        /// </summary>
        [DefaultValue(""), FormerlySerializedAs("rock")]
        [XmlAttribute("oldRock")]
        public string oldRock = string.Empty;

        [DefaultValue(false), XmlAttribute("rock")]
        public bool rock;

        [DefaultValue(0), XmlAttribute("leaf")]
        public int leaf;

        [DefaultValue(0), XmlAttribute("steelPlate")]
        public int steelPlate;

        [DefaultValue(false), XmlAttribute("water")]
        public bool water;

        [DefaultValue(false), XmlAttribute("whole")]
        public bool whole;

        [DefaultValue(0), XmlAttribute("bombPower")]
        public int bombPower;

        [DefaultValue(0), XmlAttribute("yogurt")]
        public int yogurt;

        [DefaultValue(0), XmlAttribute("ladyBug")]
        public int ladyBug;

        [DefaultValue(0), XmlAttribute("lizardCol")]
        public int lizardColor;

        [DefaultValue(false), XmlAttribute("lizardBirth")]
        public bool lizardBirth;
        
        [DefaultValue(false), XmlAttribute("lizardExtBirth")]
        public bool lizardExtBirth;
        
        [DefaultValue(0), XmlAttribute("cornCol")]
        public int cornColor;

        [DefaultValue(0), XmlAttribute("lawnmowerBottleCount")]
        public int lawnmowerBottleCount;

        [DefaultValue(-1), XmlAttribute("lawnmowerDirection")]
        public int lawnmowerDirection = -1;

        [DefaultValue(-1), XmlAttribute("lawnmowerTargetColor")]
        public int lawnmowerTargetColor = -1;

        [DefaultValue(0f), XmlAttribute("lawnmowerSpeed")]
        public float lawnmowerSpeed;

        [DefaultValue(0), XmlAttribute("destroyExplosionRadius")]
        public int destroyExplosionRadius;
        
        [DefaultValue(-1), XmlAttribute("bottleCapacity")]
        public int bottleCapacity = -1;

        [DefaultValue(""), XmlAttribute("bottleTargetColors")]
        public string bottleTargetColors = string.Empty;

        [DefaultValue(-1), XmlAttribute("pumpkinCapacity")]
        public int pumpkinCapacity = -1;

        [DefaultValue(""), XmlAttribute("coloredItemTargetColors")]
        public string coloredItemTargetColors = string.Empty;

        [DefaultValue(0), XmlAttribute("width")]
        public int width;

        [DefaultValue(0), XmlAttribute("height")]
        public int height;
		
	    [DefaultValue(0), XmlAttribute("riddleBoxSpawnMoves")]
	    public int riddleBoxSpawnMoves;
		
	    [DefaultValue(0), XmlAttribute("riddleBoxSpawnCount")]
	    public int riddleBoxSpawnCount;
    
        /// <summary>
        /// Without an XmlAttribute, sG is written as a child element named sG; the initializer
        /// keeps it non-null when a cell's XML lacks that element.
        /// </summary>
        [DefaultValue(typeof(SpeciaSlotGeneratorItem), "{\"enabled\":false,\"charges\":0}")]
        public SpeciaSlotGeneratorItem sG = new SpeciaSlotGeneratorItem();

        [DefaultValue(typeof(HiddenAnimalItem), "{\"level\":-1,\"animalId\":-1,\"animalInside\":false}")]
        public HiddenAnimalItem hA = new HiddenAnimalItem();
        
        [DefaultValue(-1), XmlAttribute("colorBallColor")]
        public int colorBallColor = -1;

        [DefaultValue(1), XmlAttribute("toyBoxPowerLevel")]
        public int toyBoxPowerLevel = 1;

        /// <summary>
        /// The field is hp but the XML attribute is iceBombHP, so code and files use different
        /// names for the same value.
        /// </summary>
        [DefaultValue(1), XmlAttribute("iceBombHP")]
        public int hp = 1;

        [DefaultValue(1), XmlAttribute("IceBombMoveDelay")]
        public int IceBombMoveDelay = 1;
        /// <summary>
        /// With no Xml attribute, the array is written as a riddleBoxItems element wrapping one
        /// entry per item; the empty initializer means a cell without that element loads an empty
        /// array, not null.
        /// </summary>
        public RiddleBoxItems[] riddleBoxItems = new RiddleBoxItems[0];
        
        [DefaultValue(false), XmlAttribute("toyInside")]
        public bool toyInside;
        
        [DefaultValue(-1), XmlAttribute("MoveDirection")]
        public int MoveDirection = -1;
        
        [DefaultValue(false), XmlAttribute("PantherTarget")]
        public bool PantherTarget;
        
        [DefaultValue(-1), XmlAttribute("KangarooMoveDirection")]
        public int KangarooMoveDirection = -1;

        [DefaultValue(false), XmlAttribute("KangarooTarget")]
        public bool KangarooTarget;
        
        [DefaultValue(false), XmlAttribute("SoapBubble")]
        public bool SoapBubble;

        [DefaultValue(0), XmlAttribute("SoapBubbleSpawnCount")]
        public int SoapBubbleSpawnCount;
        
        [DefaultValue(-1), XmlAttribute("colorBoxTarget")]
        public int colorBoxTarget  = -1;
        
        [DefaultValue(1), XmlAttribute("colorBoxLevel")]
        public int colorBoxLevel  = 1;
        
        [DefaultValue(typeof(IntArray), IntArray.DEFAULT_VALUE)]
        public IntArray explodingBoxColors = new IntArray();
        
        [DefaultValue(typeof(PresetChipItem), "{}")]
        public PresetChipItem PresetChipSettings = new PresetChipItem();
	}

    /// <summary>
    /// No Xml attributes here, so id and weight are written as child elements rather than
    /// attributes.
    /// </summary>
    [Serializable]
    public class WeightedChipItem
    {
        [DefaultValue(0)]
        public int id;

        [DefaultValue(0)] 
        public int weight;
    }
    
    /// <summary>
    /// One grid row. XmlElement on the array makes each cell a repeated Clmn element directly
    /// inside its Row, with no wrapper element.
    /// </summary>
    [Serializable]
    public class LineData
    {
        [XmlElement("Clmn")]
        public CellData[] cells = new CellData[0];

        /// <summary>
        /// Passes straight through to cells, so an index outside 0..Count-1 throws
        /// IndexOutOfRangeException rather than returning null.
        /// </summary>
        public CellData this[int index]
        {
            get { return cells[index]; }
            set { cells[index] = value; }
        }

        public int Count
        {
            get { return cells.Length; }
        }
    }

    /// <summary>
    /// One colour-and-chance pair: num is written as color and probability as chance.
    /// </summary>
    [Serializable]
    public class Fruit
    {
        [XmlAttribute("color")]
        public int num;

        [XmlAttribute("chance")]
        public int probability;
    }

    /// <summary>
    /// Goal1, Goal2 and Goal3 have the same shape and map to separate elements in FieldData; fruit
    /// holds colorId and sum holds count.
    /// </summary>
    [Serializable]
    public class Goal1
    {
        [DefaultValue(0), XmlAttribute("fruit")]
        public int colorId;

        [DefaultValue(0), XmlAttribute("sum")]
        public int count;
    }

    [Serializable]
    public class Goal2
    {
        [DefaultValue(0), XmlAttribute("fruit")]
        public int colorId;

        [DefaultValue(0), XmlAttribute("sum")]
        public int count;
    }

    [Serializable]
    public class Goal3
    {
        [DefaultValue(0), XmlAttribute("fruit")]
        public int colorId;

        [DefaultValue(0), XmlAttribute("sum")]
        public int count;
    }

    [Serializable]
    public class Jam
    {
        [DefaultValue(0), XmlAttribute("chance")]
        public int chance;

        [DefaultValue(0), XmlAttribute("max_on_field")]
        public int max;

        /// <summary>
        /// 7 appears both in DefaultValue and in the initializer, so a jam written with jamId 7
        /// omits the attribute and still loads as 7.
        /// </summary>
        [DefaultValue(7), XmlAttribute("jamId")]
        public int jamId = 7;

        [DefaultValue(0), XmlAttribute("goal")]
        public int total;
    }

    [Serializable]
    public class Nuts
    {
        [DefaultValue(false), XmlAttribute("ice")]
        public bool ice;

        [DefaultValue(0), XmlAttribute("chance")]
        public int chance;

        [DefaultValue(0), XmlAttribute("max_on_field")]
        public int max;

        [DefaultValue(0), XmlAttribute("level")]
        public int level;
    }

    [Serializable]
    public class LizardSettings
    {
        [DefaultValue(0), XmlAttribute("birth_delay")]
        public int bornMovesCount;

        [DefaultValue(0), XmlAttribute("rebirth_delay")]
        public int reBornMovesCount;

        [DefaultValue(0), XmlAttribute("goal")]
        public int lizardLevelTarget;

        [DefaultValue(0), XmlAttribute("max_on_field")]
        public int maxOnField;
    }

    [Serializable]
    public class CornSettings
    {
        [DefaultValue(0), XmlAttribute("chance")]
        public int chance;

        [DefaultValue(0), XmlAttribute("max_on_field")]
        public int max;
    }

    [Serializable]
    public class Spot
    {
        [DefaultValue(0), XmlAttribute("x")]
        public int x;

        [DefaultValue(0), XmlAttribute("y")]
        public int y;
    }

    [Serializable]
    public class PhotoFragment
    {
        [DefaultValue(0), XmlAttribute("x")]
        public int x;

        [DefaultValue(0), XmlAttribute("y")]
        public int y;

        [DefaultValue(0), XmlAttribute("type")]
        public int type;

        [DefaultValue(0), XmlElement("areal")]
        public Spot[] spots = new Spot[0];
    }

    [Serializable]
    public class GoalYogurt
    {
        /// <summary>
        /// XmlIgnore keeps count out of XML, so GoalYogurt is written as an empty element and count
        /// is 0 right after an XML load.
        /// </summary>
        [XmlIgnore]
	    public int count;
    }

    [Serializable]
	public class RiddleBoxItems
	{
		[DefaultValue(0), XmlAttribute("itemId")]
		public int itemId;

		[DefaultValue(0f), XmlAttribute("weight")]
		public float weight;
	}

	[Serializable]
	public class CollectibleItem
	{
		[DefaultValue(false), XmlAttribute("collectible")]
		public bool collectible;

		[DefaultValue(0), XmlAttribute("chance")]
		public int chance;

		[DefaultValue(0), XmlAttribute("maxOnField")]
		public int maxOnField;

		[DefaultValue(0), XmlAttribute("total")]
		public int total;

        [DefaultValue(-1), XmlAttribute("id")]
        public int id = -1;
	}

    /// <summary>
    /// WhaleKiller, ColoredUmbrella, ChanceSettingsWithLevel and SoapBubbleSettings carry no Xml
    /// attributes, so each field is written as a child element named after it.
    /// </summary>
    [Serializable]
    public class WhaleKiller
    {
        [DefaultValue(false)]
        public bool isRandom;

        [DefaultValue(0)]
        public int amount;
    }

    [Serializable]
    public class ColoredUmbrella
    {
        [DefaultValue(0)]
        public int maxAmount;

        [DefaultValue(0)]
        public int chance;

        [DefaultValue(0)]
        public int total;
    }
    
    [Serializable]
    public class ChanceSettingsWithLevel
    {
        [DefaultValue(0)]
        public int maxAmount;

        [DefaultValue(0)]
        public int chance;

        [DefaultValue(0)]
        public int total;
        
        [DefaultValue(0)]
        public int startLevel;
    }
    
    [Serializable]
    public class SoapBubbleSettings
    {
        [DefaultValue(0)]
        public int maxAmount;
        
        [DefaultValue(0)]
        public int total;
        
        /// <summary>
        /// No initializer, so an XML load lacking a chanceArray element leaves it null.
        /// </summary>
        public ChanceStruct[] chanceArray;
    }

    [Serializable]
    public class ChanceStruct
    {
        [DefaultValue(0)]
        public int id;

        /// <summary>
        /// Range only bounds the value in Unity's inspector; values coming from XML or code are not
        /// clamped.
        /// </summary>
        [DefaultValue(0), Range(0, 100)]
        public int chance;
    }
    
    /// <summary>
    /// Wraps an int array in a class; with no Xml attributes, values is written as a child element
    /// holding one entry per int, and the empty initializer keeps it non-null.
    /// </summary>
    [Serializable]
    public class IntArray
    {
        public const string DEFAULT_VALUE = "{}";
        
        public int[] values = new int[0];
    }
    #endregion

    /// <summary>
    /// Weighted link to another LevelData, exposing its weight through IWeightObject.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Match3/LevelData", order = -1000)]
    [XmlRoot("root")]
    public class NextLevel : IWeightObject
    {
        [DefaultValue(0)]
        public LevelData value;

        /// <summary>
        /// _weight is private, and XmlSerializer handles only public members, so XML never carries
        /// it; only Unity's serializer fills it through SerializeField, and the get-only Weight
        /// reads it back.
        /// </summary>
        [DefaultValue(0), SerializeField]
        private float _weight;

        public virtual float Weight
        {
            get { return _weight; }
        }
    }

    /// <summary>
    /// Unity asset wrapping one FieldData; XmlRoot plus XmlElement give the XML shape of a root
    /// element containing a single Level element.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Match3/LevelData", order = -1000)]
    [XmlRoot("root")]
    public class LevelData : ScriptableObject
    {
	    public const string BOX_EMPTY = "BOX_EMPTY";
        public const string GROUND_EMPTY = "GROUND_EMPTY";
        public const string GROUND_WITH_BOMB = "GROUND_WITH_BOMB";
        public const string GROUND_WITH_DIAMONDS = "GROUND_WITH_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_STONES = "GROUND_WITH_STONES";
        public const string GROUND_WITH_DOUBLE_STONES = "GROUND_WITH_DOUBLE_STONES";
        public const string GROUND_WITH_STONES_AND_DIAMONDS = "GROUND_WITH_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";
        public const string STONE_EMPTY = "STONE_EMPTY";

        [XmlElement("Level")]
        public FieldData levelData = new FieldData();
    }
    
    #region Для перехода на новую версию генератора фишек   
    /// <summary>
    /// probability is bounded to 0..100 only in the inspector; sides starts as an empty array so it
    /// is non-null after construction.
    /// </summary>
    [Serializable]
    public class RainbowProbability
    {
        [Range(0, 100), DefaultValue(0)]
        public float probability;

        public Side[] sides = new Side[0];
    }
    
    [Serializable]
    public class FieldData
    {
        /// <summary>
        /// XmlSerializer writes enum members by name while Unity stores them by number, so renaming
        /// a member breaks XML files and reordering members breaks Unity assets.
        /// </summary>
        public enum ChipsetVersion
        {
            Default,
            DefaultUpgrade,
            CountWeight
        };
        
        /// <summary>
        /// These settings fields have no initializer, so an XML load whose file lacks their element
        /// leaves them null.
        /// </summary>
        public ChipsetVersion chipset;
        public bool fixedTasks;
        public RainbowProbability rainbowProbability;
        public WhaleKiller whaleKillerSettings;
        public ColoredUmbrella coloredUmbrellaSettings;
        public ChanceSettingsWithLevel hazelnutSettings;
        public SoapBubbleSettings soapBubbleSettings;
        public NextLevelSettings nextLevelSettings;
        public bool freeAdditionalMoves;

        public string LevelId = string.Empty;

        /// <summary>
        /// Rows indexed by y, each written as a repeated Row element with no wrapper.
        /// </summary>
        [XmlElement("Row")]
        public LineData[] lines = new LineData[0];

        /// <summary>
        /// XmlArray with XmlArrayItem nests the entries: one Fruits element holding one fruit
        /// element per Fruit.
        /// </summary>
        [XmlArray("Fruits"), XmlArrayItem("fruit")]
        public Fruit[] fruits = new Fruit[0];

        [XmlElement("Jam")]
        public Jam jam = new Jam();

        [XmlElement("Nuts")]
        public Nuts nuts = new Nuts();

        [XmlElement("Goal1")]
        public Goal1 goal1 = new Goal1();

        [XmlElement("Goal2")]
        public Goal2 goal2 = new Goal2();

        [XmlElement("Goal3")]
        public Goal3 goal3 = new Goal3();

        [XmlElement("LizardSettings")]
        public LizardSettings lizardSettings = new LizardSettings();

        [XmlElement("GoalYogurt")]
        public GoalYogurt yogurt = new GoalYogurt();

        [XmlElement("CornSettings")]
        public CornSettings cornSettings = new CornSettings();

        [XmlArray("PhotoFragments"), XmlArrayItem("photo")]
        public PhotoFragment[] photoFragments = new PhotoFragment[0];

		[XmlElement("CollectibleItem")]
		public CollectibleItem[] collectibleItems = new CollectibleItem[0];
        
        public PatternSettings[] patternlist = new PatternSettings[0];
        
        /// <summary>
        /// Taken from the first row only, so it needs at least one row (an empty lines array throws
        /// IndexOutOfRangeException) and does not check that other rows have the same cell count.
        /// </summary>
        public int width
        {
            get { return lines[0].Count; }
        }

        public int height
        {
            get { return lines.Length; }
        }

        /// <summary>
        /// Counts every entry in fruits, including any with a zero chance.
        /// </summary>
        public int chipCount
        {
            get { return fruits.Length; }
        }

        /// <summary>
        /// Row-major lookup: y picks the row and x the cell, so this[2, 0] is the third cell of the
        /// first row; unlike LineData's indexer it is get-only.
        /// </summary>
        public CellData this[int x, int y]
        {
            get { return lines[y].cells[x]; }
        }

        /// <summary>
        /// Same lookup as the indexer; either coordinate out of range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public CellData GetCell(int x, int y)
        {
            return lines[y].cells[x];
        }
    }

    /// <summary>
    /// A threshold paired with its own chipset and rainbow settings; both objects are created up
    /// front, so a pattern loaded without them is not null.
    /// </summary>
    [Serializable]
    public class PatternSettings
    {
        public int threshold;
        public ChipsetSettings chipset = new ChipsetSettings();
        public RainbowProbability rainbowProbability = new RainbowProbability();
    }

    [Serializable]
    public class ChipsetSettings
    {
        public FieldData.ChipsetVersion version;
        public Fruit[] fruitlist = new Fruit[0];
    }

    /// <summary>
    /// The Header attributes below only group fields in Unity's inspector and have no effect on
    /// XML.
    /// </summary>
    [Serializable]
    public class NextLevelSettings
    {
        /// <summary>
        /// No initializer, so an XML load lacking nextLevels leaves it null.
        /// </summary>
        public NextLevel[] nextLevels;
        public bool MoveAllLevel;
        
        [Header("Seamless settings")]
        public int seamlessGoal;
        
        [Header("Multi level settings")]
        public List<GoalInform> goalsInform;
        
        /// <summary>
        /// Right unless loaded data sets another direction.
        /// </summary>
        public MoveDirection moveDirection = MoveDirection.Right;
        
        /// <summary>
        /// An id and count pair, one per entry in goalsInform.
        /// </summary>
        [Serializable]
        public class GoalInform
        {
            public int id;
            public int count;
        }
    }
    #endregion
}
