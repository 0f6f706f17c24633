/*
 * Keeps one fragment view per fragment Id. UpdateContainer adds views for new fragments and never
 * removes any, then refreshes every view.
 */
using System.Collections.Generic;

public class UIPhotoFragmentsContainer : UIContainer<UIPhotoFragment, PhotoFragment>
{
    protected override string GetKey(PhotoFragment origin)
    {
        return origin.Id;
    }

    public void UpdateContainer(IEnumerable<PhotoFragment> fragments)
    {
        foreach(var item in fragments)
        {
            if(!Contains(item))
            {
                Add(item);
            }
        }

        Foreach(x => x.UpdateFragment());
    }
}
