/*
 * Model of a photo made of separately unlocked fragments. ApplyProgress marks fragments unlocked
 * by id, and the query methods report the overall state.
 */
using System.Collections.Generic;
using System.Linq;

public class HistoricalPhoto
{
    public List<PhotoFragment> fragments = new List<PhotoFragment>();

    public string Id
    {
        get; set;
    }

    public IEnumerable<PhotoFragment> GetUnlockedFragments()
    {
        return fragments.Where(x => x.Unlocked);
    }

    /// <summary>
    /// For an empty fragment list, both this method and IsAllFragmentsLocked return true.
    /// </summary>
    public bool IsAllFragmentsUnlocked()
    {
        return fragments.All(x => x.Unlocked);
    }

    public bool IsAllFragmentsLocked()
    {
        return fragments.All(x => !x.Unlocked);
    }

    /// <summary>
    /// Ids with no matching fragment are ignored, and this method only sets fragments to unlocked,
    /// never back to locked.
    /// </summary>
    public void ApplyProgress(List<string> list)
    {
        foreach(var item in list)
        {
            foreach(var fragment in fragments)
            {
                if(fragment.Id == item)
                {
                    fragment.Unlocked = true;
                }
            }
        }
    }
}
