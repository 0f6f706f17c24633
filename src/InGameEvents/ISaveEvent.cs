/*
 * A save part that also exposes its event save data and event prefs, and redeclares Load and Save
 * with the same signatures.
 */
namespace InGameEvents
{
  public interface ISaveEvent: ISavePart
  {
    EventData.SEvent GetSaveData();

    EventPrefs EventPrefs { get; set; }   

    new void Load(EventData.SEvent sEventData);

    new void Save(EventData.SEvent sEventData);
  }
}
