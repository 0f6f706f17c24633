/*
 * Contract for a part that loads from and saves into a shared event save record.
 */
namespace InGameEvents
{
  public interface ISavePart
  {
    void Load(EventData.SEvent sEventData);

    void Save(EventData.SEvent sEventData);
  }
}
