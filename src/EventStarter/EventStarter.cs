/*
 * Defines a special event asset that keeps one timestamp, launchTime, and carries it across
 * sessions. Unity does not serialize the field, so it survives only because Save copies it into an
 * EventStarterData record and Load copies it back. RunnerPart reads and writes the value while the
 * event runs.
 */
using Products;
using static EventData;
using Assets.Scripts.Cutscene;
using Match3Engine;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using InGameEvents;

namespace EventStarter
{
    [CreateAssetMenu(menuName = "SpecialEvent/EventStarter")]
    public class EventStarter : SpecialEventItem
    {
        [NonSerialized]
        public int launchTime;

        [NonSerialized]
        public EventStarterData saveEventData;

        public override void StartEvent()
        {
            base.StartEvent();
            UnityEngine.Debug.Log("EventStarter is started");
        }

        public override SEvent GetSaveData()
        {
            // Creates the record once and reuses it on later calls, so repeated saves fill the
            // same object.
            if (saveEventData == null)
            {
                saveEventData = (EventStarterData)CreateNewSaveData();
            }

            return saveEventData;
        }

        protected override SEvent CreateNewSaveData()
        {
            return new EventStarterData();
        }

        public override void Save(SEvent sEventData)
        {
            base.Save(sEventData);
            EventStarterData save = (EventStarterData)sEventData;
            save.launchTime = launchTime;
        }

        public override void Load(SEvent sEventData)
        {
            base.Load(sEventData);
            EventStarterData save = (EventStarterData)sEventData;
            launchTime = save.launchTime;
        }
    }
}
