/*
 * Base handler for the infinity-levels popup's event system, with empty virtual hooks for init,
 * level start and progress updates that subclasses override as needed.
 */
using UnityEngine;

public abstract class UIInfinityLevelsEventItemHandler : UIEventHandler
{
    public virtual void OnInit(InfinityLevelsEventItem item)
    {
    }

    public virtual void OnStartLevel(InfinityLevelsEventItem item)
    {
    }

    public virtual void UpdateProgress(InfinityLevelsEventItem item)
    {
    }
}
