/*
 * Loads and saves the caller's list of event items in place through ref parameters, using the
 * given settings on load, and loads a single item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InGameEvents.Storage
{
  public interface IStorageHandler
  {
    void Load(ref List<EventItem> events, SpecialEventSettings settings);
    void Save(ref List<EventItem> events);
    void LoadEvent(ref EventItem item);
  }
}
