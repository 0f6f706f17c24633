/*
 * Save record that holds the EventStarter's launchTime between sessions.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Products;
using static EventData;
using UnityEngine.Events;

public class EventStarterData : SEvent
{
    public int launchTime;
}
