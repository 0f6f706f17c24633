/*
 * One tracked gameplay event with a snapshot of the player's progress at the moment it was
 * created. It is serialized through data-contract names. The enum eventType is not serialized
 * itself; it travels as the upper-case string in type, and the setter parses that string back on
 * load. The full constructor copies level, currency, lives and booster counts from the game and
 * storage controllers. Status is not a data member; the events pack uses it to track which events
 * were sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Assets.Scripts.Core.Network
{
    [Serializable]
    [DataContract]
    public class GameServerOfflineEvent
    {
        /// <summary>
        /// Static and built lazily on the first set, so all instances share one lookup table from
        /// wire string to a small index.
        /// </summary>
        private static Dictionary<string, int> _typeId;

        /// <summary>
        /// Not a data member; only the type property below carries it on the wire.
        /// </summary>
        public GameServerOfflineEventType eventType;

        /// <summary>
        /// The getter and setter form a two-way mapping between enum members and wire strings, and
        /// the two lists must stay in step. A new enum member needs a case in the getter, an entry
        /// in _typeId and a case in the index switch in the setter.
        /// </summary>
        [DataMember(Name = "type")]
        public string type
        {
            get
            {
                switch (eventType)
                {
                    case GameServerOfflineEventType.Connect:
                        return "CONNECT";
                    case GameServerOfflineEventType.Login:
                        return "LOGIN";
                    case GameServerOfflineEventType.SetLevel:
                        return "SET_LEVEL";
                    case GameServerOfflineEventType.Disconnect:
                        return "DISCONNECT";
                    case GameServerOfflineEventType.SendTransaction:
                        return "SEND_TRANSACTION";
                    case GameServerOfflineEventType.TransactionResult:
                        return "TRANSACTION_RESULT";
                    case GameServerOfflineEventType.ProgressStart:
                        return "PROGRESS_START";
                    case GameServerOfflineEventType.ProgressFinish:
                        return "PROGRESS_FINISH";
                    case GameServerOfflineEventType.ProductMovements:
                        return "PRODUCT_MOVEMENTS";
                    case GameServerOfflineEventType.UserProfile:
                        return "USER_PROFILE";
                    default:
                        // An enum value with no wire string throws, so serializing such an event
                        // fails instead of writing an empty type.
                        throw new NotSupportedException("Not supported event type " + eventType);
                }
            }
            set
            {
                // A null value skips the lookup and reaches the throw at the end.
                if (value != null)
                {
                    if (_typeId == null)
                    {
                        _typeId = new Dictionary<string, int>(10)
                        {
                            {"CONNECT", 0},
                            {"LOGIN", 1},
                            {"SET_LEVEL", 2},
                            {"DISCONNECT", 3},
                            {"SEND_TRANSACTION", 4},
                            {"TRANSACTION_RESULT", 5},
                            {"PROGRESS_START", 6},
                            {"PROGRESS_FINISH", 7},
                            {"PRODUCT_MOVEMENTS", 8},
                            {"USER_PROFILE", 9}
                        };
                    }
                    int id;
                    // The string is first turned into an index, and the switch then maps the index
                    // to the enum. For example "SET_LEVEL" gives 2, which sets SetLevel.
                    if (_typeId.TryGetValue(value, out id))
                    {
                        switch (id)
                        {
                            case 0:
                                eventType = GameServerOfflineEventType.Connect;
                                return;
                            case 1:
                                eventType = GameServerOfflineEventType.Login;
                                return;
                            case 2:
                                eventType = GameServerOfflineEventType.SetLevel;
                                return;
                            case 3:
                                eventType = GameServerOfflineEventType.Disconnect;
                                return;
                            case 4:
                                eventType = GameServerOfflineEventType.SendTransaction;
                                return;
                            case 5:
                                eventType = GameServerOfflineEventType.TransactionResult;
                                return;
                            case 6:
                                eventType = GameServerOfflineEventType.ProgressStart;
                                return;
                            case 7:
                                eventType = GameServerOfflineEventType.ProgressFinish;
                                return;
                            case 8:
                                eventType = GameServerOfflineEventType.ProductMovements;
                                return;
                            case 9:
                                eventType = GameServerOfflineEventType.UserProfile;
                                return;
                        }
                    }
                }
                // Reached for a null string, for a string not in the table, or for an index with
                // no case, so reading an unknown type fails loudly.
                throw new NotSupportedException("Not supported event type " + value);
            }
        }

        [DataMember(Name = "level")]
        public int level;
        [DataMember(Name = "secondary_level")]
        public int secondary_level;
        [DataMember(Name = "coins")]
        public int coins;
        [DataMember(Name = "keys")]
        public int keys;
        [DataMember(Name = "materials")]
        public int materials;
        [DataMember(Name = "booster_hammer")]
        public int booster_hammer;
        [DataMember(Name = "booster_two_bombs")]
        public int booster_two_bombs;
        [DataMember(Name = "booster_lightning")]
        public int booster_lightning;
        [DataMember(Name = "booster_dynamite_and_lightning")]
        public int booster_dynamite_and_lightning;
        [DataMember(Name = "lives")]
        public int lives;
        /// <summary>
        /// Milliseconds, taken from DateTimeUtils.GetCurrentTimeInMs unless the caller supplies a
        /// time.
        /// </summary>
        [DataMember(Name = "time")]
        public long time;
        [DataMember(Name = "online")]
        public bool online;
        /// <summary>
        /// Optional extra key/value payload. It stays null when the caller passes nothing.
        /// </summary>
        [DataMember(Name = "rest")]
        public Dictionary<string, Object> rest;

        /// <summary>
        /// Not a data member, so it is not written out. GameServerOfflineEventsPack reads and
        /// changes it to reset or drop sent events.
        /// </summary>
        public GameServerOfflineEventStatus Status { get; set; }

        /// <summary>
        /// A parameterless constructor for deserialization. The fields keep their defaults until
        /// the serializer fills them.
        /// </summary>
        public GameServerOfflineEvent()
        {
        }

        public GameServerOfflineEvent(GameServerOfflineEventType pEventType, bool isOnlineEvent, long customTime = 0,
            Dictionary<string, Object> pRest = null)
        {
            // Without a GameController instance, nothing is set, not even eventType or time, and
            // every field keeps its default.
            if (GameController.HasInstance)
            {
                eventType = pEventType;
                level = GameController.Instance.GetMatch3Level();
                secondary_level = 0;
                // keys is filled from the Stars counter.
                keys = StorageController.Instance.Progress.Stars;
                coins = StorageController.Instance.Progress.Coins;
                lives = StorageController.Instance.Progress.Hearts;
                materials = StorageController.Instance.Progress.Materials; 
                booster_hammer = StorageController.Instance.Progress.GetBooster(BoosterType.Hammer);
                booster_two_bombs = StorageController.Instance.Progress.GetBooster(BoosterType.TwoBombs);
                booster_lightning = StorageController.Instance.Progress.GetBooster(BoosterType.Lightning);
                booster_dynamite_and_lightning = StorageController.Instance.Progress.GetBooster(BoosterType.DynamiteAndLightning);
                // A customTime of 0 means now. For example, 0 gives the current ms clock, while
                // 1700 is stored as 1700.
                time = customTime == 0 ? DateTimeUtils.GetCurrentTimeInMs() : customTime;
                online = isOnlineEvent;
                rest = pRest;
            }
        }
    }
}
