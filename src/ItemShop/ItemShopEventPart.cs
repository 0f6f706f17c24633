/*
 * Keeps the list of received toy numbers for the item shop event and moves it to and from the
 * SItemShopEvent save record. OnInit records how many toys are already held and sets lastAddedItem
 * to -1; SaveToy appends a number and marks it as the last added one, which ItemShopEventItem
 * checks on each update. Save and Load copy the list instead of sharing it with the save data.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace ItemShop
{
    [NodeGroup("Other")]
    public class ItemShopEventPart : InGameEvents.EventPart
    {
        private ItemShopEventItem m_EventItem;

        public List<int> ReceivedToys => _receivedToys;
        protected List<int> _receivedToys = new List<int>();

        [SerializeField]
        public int itemsCount;
        /// <summary>
        /// Not serialized; a snapshot of the count taken in OnInit, which SaveToy does not change.
        /// </summary>
        [NonSerialized]
        public int lastItemsCount;
        [NonSerialized]
        public int lastAddedItem;

        public override void OnInit()
        {
            m_EventItem = (ItemShopEventItem)EventItem;

            lastItemsCount = SavedToysCount();
            lastAddedItem = -1;
        }

        public bool IsReceivedToy(int number)
        {
            // A null list is replaced with an empty one before answering, so later SaveToy calls
            // have a list to add to.
            if (_receivedToys == null)
            {
                _receivedToys = new List<int>();
                return false;
            }
            return _receivedToys.Contains(number);
        }

        public void SaveToy(int number)
        {
            // Numbers are not filtered, so saving the same number twice adds it twice.
            _receivedToys.Add(number);
            lastAddedItem = number;
        }

        public int SavedToysCount()
        {
            if (_receivedToys == null)
            {
                _receivedToys = new List<int>();
                return 0;
            }

            return _receivedToys.Count;
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);

            EventData.SItemShopEvent data = (EventData.SItemShopEvent)sEventData;
            // A copy is stored so later changes to _receivedToys do not alter the saved record.
            data.receivedToys = new List<int>(_receivedToys);
        }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);

            EventData.SItemShopEvent data = (EventData.SItemShopEvent)sEventData;
            // Copied so the part and the save record do not share one list; the List constructor
            // throws if receivedToys is null.
            _receivedToys = new List<int>(data.receivedToys);
        }
    }
}
